/*
 * Manages the auto-play settings window, which has three nested panels: a base form of checkboxes,
 * number inputs and sliders; an advanced form with per-slot skill or item choices for either the
 * player or the follower; and a select form that edits one slot at a time. OnCreateDo links the
 * widgets in a fixed order (base, advanced, select), loads the saved settings and copies them into
 * the widgets. User edits go into working copies (the base widgets themselves, m_AdvSettingInfo
 * and m_TmpSkillInfo). Nothing reaches AutoPlay until DoStartWork, DoAdvForm_Confirm or a
 * confirmed page switch writes it there. DoStartWork also saves the settings and sends a message
 * to the game server, while DoStopWork reverses the working state.
 */
using UnityEngine;
using static WL;
using static Game.Logic.Flags;
using Game.Utility;
using System;
using Game.Type;
using static Game.Logic.UIHandle;
using Game.Data;
using Game.Connect;
using static Game.Data.DataMgrs;

/// <summary>
/// Every widget is looked up by child name under FShowObj. Each handler is bound by method name
/// through an NGUI EventDelegate, so renaming a handler method silently breaks its binding.
/// </summary>
public class CUI_AutoPlayForm : CBaseForm
{
    /// <summary>
    /// Name of the child panel holding the base form. Link_AdvSettingForm also looks up the
    /// advanced panel beneath it.
    /// </summary>
    private const string C_BaseFormObjName = "_BasicForm";
    private const string C_SmallCloseBtnName = "Btn_Close_s";

    /// <summary>
    /// The advanced panel is a child of the base panel, and the select panel (C_SelectForm) is a
    /// child of the advanced panel.
    /// </summary>
    private const string C_AdvFormObjName = "_AdvanceForm";
    private UIPanel mBaseFormPnl;
    private UIPanel mAdvFormPnl;
    /// <summary>
    /// Player and follower page toggles. Both share one toggle group, so selecting one deselects
    /// the other.
    /// </summary>
    private UIToggle m_AdvForm_Tog_Player;
    private const string C_AdvForm_Tog_Player = "Tog_Player";
    private UIToggle m_AdvForm_Tog_FNpc;
    private const string C_AdvForm_Tog_FNpc = "Tog_FNpc";

    /// <summary>
    /// Checkboxes that enable each group of advanced rules. Their change handlers copy the value
    /// straight into m_AdvSettingInfo.
    /// </summary>
    private UIToggle m_CBox_SetSkillUse;
    private const string C_AdvForm_CBox_SetSkillUse = "CBox_SetSkillUse";
    private UIToggle m_CBox_SetRound;
    private const string C_AdvForm_CBox_SetRound = "CBox_SetRound";
    private UIToggle m_CBox_SetWhenHPSP;
    private const string C_AdvForm_CBox_SetWhenHPSP = "CBox_SetWhenHPSP";
    private UIToggle m_CBox_SetWhenHPSP_Enemy;
    private const string C_AdvForm_CBox_SetWhenHPSP_Enemy = "CBox_SetWhenHPSP_Enemy";
    private UIToggle m_CBox_SetWhenDied;
    private const string C_AdvForm_CBox_SetWhenDied = "CBox_SetWhenDied";

    /// <summary>
    /// Number inputs for the HP and SP thresholds. Their UIInput change events parse the text into
    /// unsigned 16-bit fields of m_AdvSettingInfo.
    /// </summary>
    private UILabel m_AdvForm_Lab_HPLess;
    private const string C_AdvForm_Lab_HPLess = "Lab_HPLess";
    private UILabel m_AdvForm_Lab_SPLess;
    private const string C_AdvForm_Lab_SPLess = "Lab_SPLess";
    private UILabel m_AdvForm_Lab_HPLess_Enemy;
    private const string C_AdvForm_Lab_HPLess_Enemy = "Lab_HPLess_Enemy";
    private const string C_AdvForm_Btn_Confirm = "Btn_Confirm";
    private const string C_AdvForm_Btn_Cancel = "Btn_Cancel";
    private const string C_AdvForm_Btn_Close_s = "Btn_Close_s";
    /// <summary>
    /// Each dropdown is a current-choice button plus a list transform of up to three option
    /// buttons. Clicking the button toggles the list, and clicking an option closes it again.
    /// </summary>
    private UIButton m_AdvForm_LessThanHP_Btn_CurChoose;
    private const string C_AdvForm_Btn_SideHPList_CurChoose = "Btn_SideHPList/Btn_CurChoose";
    private Transform m_AdvForm_LessThanHP_Parent_List;
    private const string C_AdvForm_Btn_SideHPList_List = "Btn_SideHPList/Btn_List";
    /// <summary>
    /// The {0:D} slot takes the option number 1 to 3. For example, 2 gives
    /// "Btn_SideHPList/Btn_List/Btn_2", and that option passes (E_SideType)2 to its handler.
    /// </summary>
    private const string C_AdvForm_Btn_SideHPList_List_Btn = "Btn_SideHPList/Btn_List/Btn_{0:D}";
    private UIButton m_AdvForm_LessThanSP_Btn_CurChoose;
    private const string C_AdvForm_Btn_SideSPList_CurChoose = "Btn_SideSPList/Btn_CurChoose";
    private Transform m_AdvForm_LessThanSP_Parent_List;
    private const string C_AdvForm_Btn_SideSPList_List = "Btn_SideSPList/Btn_List";
    private const string C_AdvForm_Btn_SideSPList_List_Btn = "Btn_SideSPList/Btn_List/Btn_{0:D}";
    private UIButton m_AdvForm_Btn_CheckKind;
    private const string C_AdvForm_Btn_CheckKind = "Btn_CheckKind";
    private UIButton m_LessThanHP_Enemy_Btn_CurChoose;
    private const string C_AdvForm_Btn_ToWhoList_CurChoose = "Btn_ToWhoList/Btn_CurChoose";
    private Transform m_LessThanHP_Enemy_Parent_List;
    private const string C_AdvForm_Btn_ToWhoList_List = "Btn_ToWhoList/Btn_List";
    private const string C_AdvForm_Btn_ToWhoList_List_Btn = "Btn_ToWhoList/Btn_List/Btn_{0:D}";
    private UIButton m_RoundList1_Btn_CurChoose;
    /// <summary>
    /// The {0:D} slot takes the round row number 1 to 3, so row 1 gives
    /// "Btn_RoundList1/Btn_CurChoose".
    /// </summary>
    private const string C_AdvForm_Btn_RoundList_CurChoose = "Btn_RoundList{0:D}/Btn_CurChoose";
    private Transform m_RoundList1_Parent_List;
    private const string C_AdvForm_Btn_RoundList_List = "Btn_RoundList{0:D}/Btn_List";
    private UIButton m_RoundList2_Btn_CurChoose;
    private Transform m_RoundList2_Parent_List;
    private UIButton m_RoundList3_Btn_CurChoose;
    private Transform m_RoundList3_Parent_List;
    /// <summary>
    /// Two placeholders, the row and then the option. For example, row 3, option 1 gives
    /// "Btn_RoundList3/Btn_List/Btn_1", which binds round index 2 and (E_ToWho)1.
    /// </summary>
    private const string C_AdvForm_Btn_RoundList_List_Btn = "Btn_RoundList{0:D}/Btn_List/Btn_{1:D}";

    /// <summary>
    /// Clickable icons for the two ordered attack slots (IDList_Order[0] and [1]). Each icon opens
    /// the select form for its slot.
    /// </summary>
    private UISprite m_AdvForm_Spr_UseSkill_1;
    private const string C_AdvForm_Spr_UseSkill_1 = "Spr_UseSkill_1";
    private UISprite m_AdvForm_Spr_UseSkill_2;
    private const string C_AdvForm_Spr_UseSkill_2 = "Spr_UseSkill_2";

    /// <summary>
    /// Clickable icons for the three per-round slots (IDList_Round[0] to [2]).
    /// </summary>
    private UISprite m_AdvForm_Spr_RoundDo_1;
    private const string C_AdvForm_Spr_RoundDo_1 = "Spr_RoundDo_1";
    private UISprite m_AdvForm_Spr_RoundDo_2;
    private const string C_AdvForm_Spr_RoundDo_2 = "Spr_RoundDo_2";
    private UISprite m_AdvForm_Spr_RoundDo_3;
    private const string C_AdvForm_Spr_RoundDo_3 = "Spr_RoundDo_3";

    /// <summary>
    /// Clickable icons for the HP, SP, enemy-HP and on-death trigger slots.
    /// </summary>
    private UISprite m_AdvForm_Spr_WhenHpLess;
    private const string C_AdvForm_Spr_WhenHpLess = "Spr_WhenHpLess";
    private UISprite m_AdvForm_Spr_WhenSpLess;
    private const string C_AdvForm_Spr_WhenSpLess = "Spr_WhenSpLess";
    private UISprite m_AdvForm_Spr_WhenHpLess_Enemy;
    private const string C_AdvForm_Spr_WhenHpLess_Enemy = "Spr_WhenHpLess_Enemy";
    private UISprite m_AdvForm_Spr_WhenDied;
    private const string C_AdvForm_Spr_WhenDied = "Spr_WhenDied";

    /// <summary>
    /// Which page (Player or Pet) m_AdvSettingInfo currently holds. The page toggle handlers change
    /// it before deciding whether to save.
    /// </summary>
    private E_AdvSettingKind m_ECurAdvSettingKind = E_AdvSettingKind.Player;
    /// <summary>
    /// Working copy of the advanced settings for the current page. ChangeAdvSettingKind rebuilds it
    /// from AutoPlay, and edits stay here until DoAdvForm_Confirm or DoSaveAndBeforeChangePage
    /// stores them.
    /// </summary>
    private rAdvSettingInfo m_AdvSettingInfo = new rAdvSettingInfo();

    /// <summary>
    /// Identifies which advanced-form slot the select form is currently editing.
    /// DoSelectForm_Confirm uses it to choose the field that receives m_TmpSkillInfo, CheckCanSet
    /// uses it to choose the acceptance rules, and SetTmpSkillInfo uses it to choose the default
    /// target. None makes a confirm write nothing.
    /// </summary>
    public enum E_SetWhoSkill
    {
        None,
        Order1,
        Order2,
        Round1,
        Round2,
        Round3,
        LessThanHP,
        LessThanSP,
        LessThanHP_Enemy,
        OnDie,
    }

    /// <summary>
    /// Set by the DoSet* slot handlers just before Aappear_AdvSelect opens the select form.
    /// </summary>
    private E_SetWhoSkill m_ESetWhoSkill = E_SetWhoSkill.None;

    /// <summary>
    /// The select form used to pick an action for one slot. Its highlight frame marks which action
    /// icon was chosen last.
    /// </summary>
    private UIPanel mSeleFormPnl;
    private UISprite m_SelectForm_Spr_SelectFrame;
    private const string C_SelectForm = "_AdvDoForm";
    private const string C_SelectForm_Btn_Cancel = "Btn_Cancel";
    private const string C_SelectForm_Btn_Confirm = "Btn_Confirm";
    private const string C_SelectForm_Btn_Close_s = "Btn_Close_s";
    private const string C_SelectForm_Spr_SelectFrame = "Spr_SelectFrame";

    /// <summary>
    /// Target dropdown inside the select form. Aappear_AdvSelect shows it only for the round slots
    /// and the enemy-HP slot.
    /// </summary>
    private UIButton m_Btn_UseTargetList_CurChoose;
    private const string C_SelectForm_Btn_UseTargetList_CurChoose = "Btn_UseTargetList/Btn_CurChoose";
    private Transform m_Btn_UseTargetList_Parent_List;
    private const string C_SelectForm_Btn_UseTargetList_List = "Btn_UseTargetList/Btn_List";
    private const string C_SelectForm_Btn_UseTargetList_List_Btn = "Btn_UseTargetList/Btn_List/Btn_{0:D}";
    private UISprite m_SelectForm_IconWord_UseTarget;
    private const string C_SelectForm_IconWord_UseTarget = "IconWord_UseTarget";

    /// <summary>
    /// Action icons in the select form. The first three pick a fixed skill ID directly, and the
    /// skill and item icons open the skill or item form.
    /// </summary>
    private UISprite m_SelectForm_Spr_NormalAttack;
    private const string C_SelectForm_Spr_NormalAttack = "Spr_NormalAttack";
    private UISprite m_SelectForm_Spr_Defense;
    private const string C_SelectForm_Spr_Defense = "Spr_Defense";
    private UISprite m_SelectForm_Spr_Flee;
    private const string C_SelectForm_Spr_Flee = "Spr_Flee";
    private UISprite m_SelectForm_Spr_UseSkill;
    private const string C_SelectForm_Spr_UseSkill = "Spr_UseSkill";
    private UISprite m_SelectForm_Spr_UseSkillPic;
    private const string C_SelectForm_Spr_UseSkillPic = "Spr_UseSkillPic";
    private UISprite m_SelectForm_Spr_UseItem;
    private const string C_SelectForm_Spr_UseItem = "Spr_UseItem";
    private UISprite m_SelectForm_Spr_UseItemPic;
    private const string C_SelectForm_Spr_UseItemPic = "Spr_UseItemPic";

    /// <summary>
    /// Passed to SetSkillPic in Aappear_AdvSelect as the entry shown on the skill and item preview
    /// sprites when the select form opens. It is never modified in this class.
    /// </summary>
    private rAutoPlaySkillInfo m_EmptySkillInfo = new rAutoPlaySkillInfo();

    /// <summary>
    /// Staging entry for the slot being edited. The DoSet* handlers load it from the slot, the
    /// select form edits it, and DoSelectForm_Confirm writes it back into that slot.
    /// </summary>
    private rAutoPlaySkillInfo m_TmpSkillInfo = new rAutoPlaySkillInfo();

    /// <summary>
    /// Read from outside this class. Only the page toggle handlers change it.
    /// </summary>
    public E_AdvSettingKind mECurAdvSettingKind
    {
        get { return this.m_ECurAdvSettingKind; }
        private set { this.m_ECurAdvSettingKind = value; }
    }

    private E_SetWhoSkill mESetWhoSkill
    {
        get { return this.m_ESetWhoSkill; }
        set { this.m_ESetWhoSkill = value; }
    }

    /// <summary>
    /// Base-form checkboxes indexed by E_AutoFlags value. Slot 0 stays empty and slots 1 to 10 are
    /// filled in Link_BaseForm. The loops bounded by E_AutoFlags.AutoThrow therefore need that
    /// value to stay below the array length of 11.
    /// </summary>
    private UIToggle[] FTogs = new UIToggle[11];

    /// <summary>
    /// The eat-range labels use indices 1 (start) and 2 (end) of FEatGrids, and index 0 stays
    /// empty.
    /// </summary>
    private const int C_EatGridsNum = 2;
    private const int C_EatLabIdx_Start = 1;
    private const int C_EatLabIdx_End = 2;
    private UILabel[] FEatGrids = new UILabel[3];

    /// <summary>
    /// Sliders at indices 1 to 4: player HP, player SP, follower HP and follower SP. Index 0 stays
    /// empty. Each holds a percentage as a 0 to 1 value.
    /// </summary>
    private UIScrollBar[] FSBars = new UIScrollBar[5];
    /// <summary>
    /// Input labels for the die-count limits. OnChangeDieNum clamps each to 0 to 255 so the byte
    /// cast in DoUIModifyInfo_Base cannot wrap.
    /// </summary>
    private UILabel FPlrDieNumLab;
    private UILabel FNpcDieNumLab;

    //repair tool setting
    #region
    private Transform m_RepairToolsForm;
    #endregion 

    /// <summary>
    /// Companion component on the same GameObject. Link_BaseForm reuses it or adds it once, and the
    /// base load and save steps also call into it.
    /// </summary>
    private CUI_AutoThrowForm m_AutoThrowForm;

    public CUI_AutoThrowForm mAutoThrowForm
    {
        get { return m_AutoThrowForm; }
    }

    /// <summary>
    /// Name of the UI object this form is bound to.
    /// </summary>
    public override string MyObjName
    {
        get { return "Form_AutoPlay"; }
    }

    /// <summary>
    /// The link steps run in order because each later panel is found under the one linked before
    /// it. Any failure leaves the form unlinked, and the saved settings are not loaded.
    /// </summary>
    public override void OnCreateDo()
    {
        if (!FShowObj)
        {
            return;
        }
        if (!this.Link_BaseForm())
        {
            return;
        }
        if (!this.Link_AdvSettingForm())
        {
            return;
        }
        if (!this.Link_AdvSelectForm())
        {
            return;
        }
        // The settings are loaded only after every widget is linked, so OnShowStateChange can copy
        // them into the widgets.
        AutoPlay.Load(false);
        OnShowStateChange();
    }

    /// <summary>
    /// Runs on each show or hide. It refreshes the base widgets from AutoPlay, which drops unsaved
    /// base edits, and collapses the repair panel.
    /// </summary>
    public override void OnShowStateChange()
    {
        this.DoInfoToUI_Base();
        this.CloseRepairToolsForm();
    }

    /// <summary>
    /// Reports whether the working copy differs from the stored settings for the given kind. It
    /// builds a fresh copy of the stored settings and compares them field by field, returning true
    /// at the first difference. The loops use the working copy's array lengths, so the stored
    /// arrays must be at least as long.
    /// </summary>
    private bool IsAdvSettingChange(E_AdvSettingKind eAdvSettingKind)
    {
        // A separate copy is compared so that reading the stored settings never changes them.
        rAdvSettingInfo j = new rAdvSettingInfo();
        j.Init();
        j.CopyFrom(AutoPlay.GetAdvSettingInfo(eAdvSettingKind));
        if (this.m_AdvSettingInfo.UseAssignSkill != j.UseAssignSkill)
        {
            return true;
        }
        for (int i = 0; i < this.m_AdvSettingInfo.IDList_Order.Length; i++)
        {
            if (this.m_AdvSettingInfo.IDList_Order[i].EIDKind != j.IDList_Order[i].EIDKind)
            {
                return true;
            }
            if (this.m_AdvSettingInfo.IDList_Order[i].EToWho != j.IDList_Order[i].EToWho)
            {
                return true;
            }
            if (this.m_AdvSettingInfo.IDList_Order[i].ID != j.IDList_Order[i].ID)
            {
                return true;
            }
        }
        if (this.m_AdvSettingInfo.UseOnRound != j.UseOnRound)
        {
            return true;
        }
        for (int i = 0; i < this.m_AdvSettingInfo.IDList_Round.Length; i++)
        {
            if (this.m_AdvSettingInfo.IDList_Round[i].EIDKind != j.IDList_Round[i].EIDKind)
            {
                return true;
            }
            if (this.m_AdvSettingInfo.IDList_Round[i].EToWho != j.IDList_Round[i].EToWho)
            {
                return true;
            }
            if (this.m_AdvSettingInfo.IDList_Round[i].ID != j.IDList_Round[i].ID)
            {
                return true;
            }
        }
        if (this.m_AdvSettingInfo.UseOnWhenHPSP != j.UseOnWhenHPSP)
        {
            return true;
        }
        if (this.m_AdvSettingInfo.ESideType_LessThanHP != j.ESideType_LessThanHP)
        {
            return true;
        }
        if (this.m_AdvSettingInfo.HPValue != j.HPValue)
        {
            return true;
        }
        if (this.m_AdvSettingInfo.ID_LessThanHP.EIDKind != j.ID_LessThanHP.EIDKind)
        {
            return true;
        }
        if (this.m_AdvSettingInfo.ID_LessThanHP.EToWho != j.ID_LessThanHP.EToWho)
        {
            return true;
        }
        if (this.m_AdvSettingInfo.ID_LessThanHP.ID != j.ID_LessThanHP.ID)
        {
            return true;
        }
        if (this.m_AdvSettingInfo.ESideType_LessThanSP != j.ESideType_LessThanSP)
        {
            return true;
        }
        if (this.m_AdvSettingInfo.SPValue != j.SPValue)
        {
            return true;
        }
        if (this.m_AdvSettingInfo.ID_LessThanSP.EIDKind != j.ID_LessThanSP.EIDKind)
        {
            return true;
        }
        if (this.m_AdvSettingInfo.ID_LessThanSP.EToWho != j.ID_LessThanSP.EToWho)
        {
            return true;
        }
        if (this.m_AdvSettingInfo.ID_LessThanSP.ID != j.ID_LessThanSP.ID)
        {
            return true;
        }
        if (this.m_AdvSettingInfo.UseOnWhenHPSP_Enemy != j.UseOnWhenHPSP_Enemy)
        {
            return true;
        }
        if (this.m_AdvSettingInfo.ECompareKind_HP_Enemy != j.ECompareKind_HP_Enemy)
        {
            return true;
        }
        if (this.m_AdvSettingInfo.HPValue_Enemy != j.HPValue_Enemy)
        {
            return true;
        }
        if (this.m_AdvSettingInfo.ID_LessThanHP_Enemy.EIDKind != j.ID_LessThanHP_Enemy.EIDKind)
        {
            return true;
        }
        if (this.m_AdvSettingInfo.ID_LessThanHP_Enemy.EToWho != j.ID_LessThanHP_Enemy.EToWho)
        {
            return true;
        }
        if (this.m_AdvSettingInfo.ID_LessThanHP_Enemy.ID != j.ID_LessThanHP_Enemy.ID)
        {
            return true;
        }
        if (this.m_AdvSettingInfo.UseOnDie != j.UseOnDie)
        {
            return true;
        }
        if (this.m_AdvSettingInfo.ID_OnDie.EIDKind != j.ID_OnDie.EIDKind)
        {
            return true;
        }
        if (this.m_AdvSettingInfo.ID_OnDie.EToWho != j.ID_OnDie.EToWho)
        {
            return true;
        }
        if (this.m_AdvSettingInfo.ID_OnDie.ID != j.ID_OnDie.ID)
        {
            return true;
        }
        return false;
    }

    #region Link

    /// <summary>
    /// Binds an input's change event to the named handler, passing the input's label as the first
    /// argument and the UIInput as the second. The handler must take (UILabel, UIInput). It returns
    /// the label, or null if the parent, the name or either component is missing.
    /// </summary>
    private UILabel Sub_LinkBaseInputLabChange(GameObject oParent, string strInputLabName, string strFuncName)
    {
        if (!oParent || string.IsNullOrEmpty(strInputLabName))
        {
            return null;
        }
        UIInput cUIInput = g_Func.GetChildComponent<UIInput>(oParent, strInputLabName);
        if (!cUIInput)
        {
            return null;
        }
        UILabel cUILabel = cUIInput.gameObject.GetComponent<UILabel>();
        if (!cUILabel)
        {
            return null;
        }
        // Clearing first keeps repeated linking from stacking duplicate handlers.
        cUIInput.onChange.Clear();
        EventDelegate eventFanc = new EventDelegate(this, strFuncName);
        eventFanc.parameters[0] = new EventDelegate.Parameter(cUILabel, "UILabel");
        eventFanc.parameters[1].value = cUIInput;
        cUIInput.onChange.Add(eventFanc);
        return cUILabel;
    }

    /// <summary>
    /// Replaces the click handlers of the named child button with one parameterless handler. It
    /// returns null when the button is not found.
    /// </summary>
    private UIButton Sub_LinkBaseBtnClick(GameObject oParent, string strBtnName, string strFuncName)
    {
        UIButton cUIButton = g_Func.GetChildComponent<UIButton>(oParent, strBtnName);
        if (!cUIButton)
        {
            return null;
        }
        cUIButton.onClick.Clear();
        cUIButton.onClick.Add(new EventDelegate(this, strFuncName));
        return cUIButton;
    }

    /// <summary>
    /// Redirects a toggle's button click to SorryNotOpen, which turns the toggle off again and
    /// shows a notice.
    /// </summary>
    private void Temp_SetNotOpen(UIToggle cTog)
    {
        if (!cTog)
        {
            return;
        }
        UIButton cUIButton = cTog.gameObject.GetComponent<UIButton>();
        if (!cUIButton)
        {
            return;
        }
        cUIButton.onClick.Clear();
        EventDelegate eventFanc = new EventDelegate(this, "SorryNotOpen");
        eventFanc.parameters[0] = new EventDelegate.Parameter(cTog, "UIToggle");
        cUIButton.onClick.Add(eventFanc);
    }

    /// <summary>
    /// Shows a short notice for 1.5 seconds and forces the toggle back off, so the option cannot
    /// stay selected.
    /// </summary>
    void SorryNotOpen(UIToggle cTog)
    {
        AC_shortMsgForm.showMsg("功能尚未开放丶敬请期待", 1.5f);
        cTog.value = false;
    }

    #region BaseForm

    // Repair Tools Function 
    #region Repair Tools Function 
    private int m_iRepairToolIdx = 0;
    /// <summary>
    /// Repair-tool slot (1 or 2) being chosen through the item form. OpenChooseRepairToolsForm sets
    /// it and DoDisappear resets it to 0.
    /// </summary>
    public int miRepairToolIdx
    {
        get { return m_iRepairToolIdx; }
        private set { m_iRepairToolIdx = value; }
    }
    private bool m_bChooseRepairToolID = false;
    /// <summary>
    /// True while a repair tool is being picked for slot miRepairToolIdx. DoDisappear clears it.
    /// </summary>
    public bool mbChooseRepairToolID
    {
        get { return m_bChooseRepairToolID; }
        private set { m_bChooseRepairToolID = value; }
    }
    #endregion //Repair Tools Function 

    /// <summary>
    /// Links the base panel: the checkboxes, the repair panel, the number inputs, the sliders and
    /// the four action buttons. It returns false if the panel is missing or any lookup throws; the
    /// exception is logged.
    /// </summary>
    private bool Link_BaseForm()
    {
        try
        {
            this.mBaseFormPnl = g_Func.GetChildComponent<UIPanel>(this.FShowObj, C_BaseFormObjName);
            if (!this.mBaseFormPnl)
            {
                return false;
            }
            //add UI_AutoThrowForm
            m_AutoThrowForm = this.FShowObj.GetComponent<CUI_AutoThrowForm>();
            if (m_AutoThrowForm == null)
            {
                m_AutoThrowForm = this.FShowObj.AddComponent<CUI_AutoThrowForm>();
            }

            GameObject cThis = this.mBaseFormPnl.gameObject;
            // Each checkbox index matches its E_AutoFlags value, because DoInfoToUI_Base and
            // DoUIModifyInfo_Base map between them by index.
            this.FTogs[1] = g_Func.GetChildComponent<UIToggle>(cThis, "CBox_AutoFight");
            this.FTogs[2] = g_Func.GetChildComponent<UIToggle>(cThis, "CBox_AutoWalk");
            this.FTogs[3] = g_Func.GetChildComponent<UIToggle>(cThis, "CBox_EatAfterFight");
            this.FTogs[4] = g_Func.GetChildComponent<UIToggle>(cThis, "CBox_LeaveOnPlayerDie");
            this.FTogs[5] = g_Func.GetChildComponent<UIToggle>(cThis, "CBox_LeaveOnFNpcDie");
            this.FTogs[6] = g_Func.GetChildComponent<UIToggle>(cThis, "CBox_BrokenEquip");
            this.FTogs[7] = g_Func.GetChildComponent<UIToggle>(cThis, "CBox_LeaveOnNoFood");
            this.FTogs[8] = g_Func.GetChildComponent<UIToggle>(cThis, "CBox_Relogin");
            this.FTogs[9] = g_Func.GetChildComponent<UIToggle>(cThis, "CBox_AutoRepair");
            this.FTogs[10] = g_Func.GetChildComponent<UIToggle>(cThis, "CBox_AutoDiscard");

            // The auto-repair checkbox also opens or closes the repair panel. The toggle itself is
            // passed in so the handler can read its new value.
            if (this.FTogs[9] != null)
            {
                UIButton uiButton = g_Func.GetComponent<UIButton>(this.FTogs[9].gameObject);
                if (uiButton != null)
                {
                    uiButton.onClick.Clear();
                    EventDelegate eventFanc = new EventDelegate(this, "OpenRepairToolsForm");
                    eventFanc.parameters[0].value = this.FTogs[9];
                    uiButton.onClick.Add(eventFanc);
                }
            }

            this.m_RepairToolsForm = g_Func.GetChildComponent<Transform>(cThis, "Repair_Panel");
            if (this.m_RepairToolsForm != null)
            {
                UIButton uiButton = g_Func.GetChildComponent<UIButton>(this.m_RepairToolsForm.gameObject, "exit_form");
                if (uiButton != null)
                {
                    uiButton.onClick.Clear();
                    uiButton.onClick.Add(new EventDelegate(this, "CloseRepairToolsForm"));
                }

                // Repair slots 1 and 2 match the "RepairToolPic1/2" and "LabRepairToolQuant1/2"
                // children. Each icon passes its slot number to OpenChooseRepairToolsForm, and
                // each quantity label starts blank.
                for (int i = 1; i <= 2; i++)
                {
                    m_RepairForm_Spr_UseItemPic[i] = g_Func.GetChildComponent<UISprite>(this.m_RepairToolsForm.gameObject, "RepairToolPic" + i);
                    if (m_RepairForm_Spr_UseItemPic[i])
                    {
                        UIEventTrigger uiEvent = m_RepairForm_Spr_UseItemPic[i].GetComponent<UIEventTrigger>();
                        if (uiEvent)
                        {
                            uiEvent.onClick.Clear();
                            EventDelegate eventFanc = new EventDelegate(this, "OpenChooseRepairToolsForm");
                            eventFanc.parameters[0].value = i;
                            uiEvent.onClick.Add(eventFanc);
                        }
                    }

                    m_LabRepairToolQuantList[i] = g_Func.GetChildComponent<UILabel>(this.m_RepairToolsForm.gameObject, "LabRepairToolQuant" + i);
                    g_Func.SetLabelShow(m_LabRepairToolQuantList[i], string.Empty);
                }
                
                // The repair panel starts hidden whenever the form is linked.
                CloseRepairToolsForm();
            }

            // Both die-limit inputs share OnChangeDieNum, which clamps whichever label raised the
            // event.
            this.FPlrDieNumLab = this.Sub_LinkBaseInputLabChange(cThis, "Lab_PlayerDieMax", "OnChangeDieNum");
            this.FNpcDieNumLab = this.Sub_LinkBaseInputLabChange(cThis, "Lab_FNpcDieMax", "OnChangeDieNum");

            this.FEatGrids[CUI_AutoPlayForm.C_EatLabIdx_Start] = this.Sub_LinkBaseInputLabChange(cThis, "Lab_EatStart", "OnChangeThingGrid");
            this.FEatGrids[CUI_AutoPlayForm.C_EatLabIdx_End] = this.Sub_LinkBaseInputLabChange(cThis, "Lab_EatEnd", "OnChangeThingGrid");

            this.FSBars[1] = g_Func.GetChildComponent<UIScrollBar>(cThis, "SBar_PlayerHP");
            this.FSBars[2] = g_Func.GetChildComponent<UIScrollBar>(cThis, "SBar_PlayerSP");
            this.FSBars[3] = g_Func.GetChildComponent<UIScrollBar>(cThis, "SBar_FNpcHP");
            this.FSBars[4] = g_Func.GetChildComponent<UIScrollBar>(cThis, "SBar_FNpcSP");

            // Binds the close, advanced-setting, start and stop buttons by handler name.
            this.Sub_LinkBaseBtnClick(cThis, C_SmallCloseBtnName, "DoDisappear");
            this.Sub_LinkBaseBtnClick(cThis, "Btn_AdvanceSetting", "Appear_AdvSettingForm");
            this.Sub_LinkBaseBtnClick(cThis, "Btn_Done", "DoStartWork");
            this.Sub_LinkBaseBtnClick(cThis, "Btn_Stop", "DoStopWork");
            return true;
        }
        catch (Exception ex)
        {
            DebugLog.AddErrLog(this, ex); 
            return false;
        }
    }

    /// <summary>
    /// Hides the form and clears the repair-tool choice state. When the game manager, its human
    /// manager and the in-game player all exist, it also resets two flags on that player.
    /// </summary>
    private void DoDisappear()
    {
        this.Disappear();
        miRepairToolIdx = 0;
        mbChooseRepairToolID = false;
        if (GameManager != null && GameManager.HumManage != null && InGamePlayer != null)
        {
            InGamePlayer.isSendAutoUnFit = false;
            InGamePlayer.isDetectedOver = false;
        }
    }

    #endregion

    #region AdvSettingForm

    /// <summary>
    /// Links the advanced panel: the page toggles, the rule checkboxes, the threshold inputs, the
    /// side and target dropdowns, the slot icons and the confirm and cancel buttons, then hides the
    /// panel. It needs mBaseFormPnl to be linked first, and returns false if it is not.
    /// </summary>
    private bool Link_AdvSettingForm()
    {
        try
        {
            if (!this.mBaseFormPnl)
            {
                return false;
            }
            this.mAdvFormPnl = g_Func.GetChildComponent<UIPanel>(this.mBaseFormPnl.gameObject, C_AdvFormObjName);
            if (!this.mAdvFormPnl)
            {
                return false;
            }
            UIEventTrigger cEvent = null;
            EventDelegate eventFanc = null;
            UIInput cInput = null;
            Transform cPopListTrans = null;
            UIButton cUIBtn = null;
            UIButton cThisBtn = g_Func.GetChildComponent<UIButton>(mAdvFormPnl.gameObject, "Btn_Close_s");
            if (cThisBtn != null)
            {
                cThisBtn.onClick.Clear();
                cThisBtn.onClick.Add(new EventDelegate(this, "Disappear_AdvSettingForm"));
            }

            // The Player page starts selected and the follower page unselected. Both use the same
            // group number, so only one can be on.
            this.m_AdvForm_Tog_Player = g_Func.GetChildComponent<UIToggle>(this.mAdvFormPnl.gameObject, C_AdvForm_Tog_Player);
            if (this.m_AdvForm_Tog_Player)
            {
                this.m_AdvForm_Tog_Player.onChange.Clear();
                eventFanc = new EventDelegate(this, "DoChoosePlayerPage");
                eventFanc.parameters[0].value = this.m_AdvForm_Tog_Player;
                this.m_AdvForm_Tog_Player.onChange.Add(eventFanc);
                this.m_AdvForm_Tog_Player.value = true;
                this.m_AdvForm_Tog_Player.group = Game.Const.gFormConst.C_AutoPlay_GroupNo;
            }

            this.m_AdvForm_Tog_FNpc = g_Func.GetChildComponent<UIToggle>(this.mAdvFormPnl.gameObject, C_AdvForm_Tog_FNpc);
            if (this.m_AdvForm_Tog_FNpc)
            {
                this.m_AdvForm_Tog_FNpc.onChange.Clear();
                eventFanc = new EventDelegate(this, "DoChooseFNpcPage");
                eventFanc.parameters[0].value = this.m_AdvForm_Tog_FNpc;
                this.m_AdvForm_Tog_FNpc.onChange.Add(eventFanc);
                this.m_AdvForm_Tog_FNpc.value = false;
                this.m_AdvForm_Tog_FNpc.group = Game.Const.gFormConst.C_AutoPlay_GroupNo;
            }

            this.m_CBox_SetSkillUse = g_Func.GetChildComponent<UIToggle>(mAdvFormPnl.gameObject, C_AdvForm_CBox_SetSkillUse);
            if (m_CBox_SetSkillUse)
            {
                this.m_CBox_SetSkillUse.onChange.Clear();
                eventFanc = new EventDelegate(this, "DoToggleSkillUse");
                eventFanc.parameters[0].value = m_CBox_SetSkillUse;
                this.m_CBox_SetSkillUse.onChange.Add(eventFanc);
                this.m_CBox_SetSkillUse.value = false;
            }

            this.m_CBox_SetRound = g_Func.GetChildComponent<UIToggle>(mAdvFormPnl.gameObject, C_AdvForm_CBox_SetRound);
            if (m_CBox_SetRound)
            {
                this.m_CBox_SetRound.onChange.Clear();
                eventFanc = new EventDelegate(this, "DoToggleRound");
                eventFanc.parameters[0].value = m_CBox_SetRound;
                this.m_CBox_SetRound.onChange.Add(eventFanc);
                this.m_CBox_SetRound.value = false;
            }

            this.m_CBox_SetWhenHPSP = g_Func.GetChildComponent<UIToggle>(mAdvFormPnl.gameObject, C_AdvForm_CBox_SetWhenHPSP);
            if (m_CBox_SetWhenHPSP)
            {
                this.m_CBox_SetWhenHPSP.onChange.Clear();
                eventFanc = new EventDelegate(this, "DoToggleWhenHPSP");
                eventFanc.parameters[0].value = m_CBox_SetWhenHPSP;
                this.m_CBox_SetWhenHPSP.onChange.Add(eventFanc);
                this.m_CBox_SetWhenHPSP.value = false;
            }

            this.m_CBox_SetWhenHPSP_Enemy = g_Func.GetChildComponent<UIToggle>(mAdvFormPnl.gameObject, C_AdvForm_CBox_SetWhenHPSP_Enemy);
            if (m_CBox_SetWhenHPSP_Enemy)
            {
                this.m_CBox_SetWhenHPSP_Enemy.onChange.Clear();
                eventFanc = new EventDelegate(this, "DoToggleWhenHPSP_Enemy");
                eventFanc.parameters[0].value = m_CBox_SetWhenHPSP_Enemy;
                this.m_CBox_SetWhenHPSP_Enemy.onChange.Add(eventFanc);
                this.m_CBox_SetWhenHPSP_Enemy.value = false;
            }
            // The compare-kind button flips the enemy-HP comparison between less-than and
            // more-than on each click.
            this.m_AdvForm_Btn_CheckKind = g_Func.GetChildComponent<UIButton>(mAdvFormPnl.gameObject, C_AdvForm_Btn_CheckKind);
            if (this.m_AdvForm_Btn_CheckKind)
            {
                this.m_AdvForm_Btn_CheckKind.onClick.Clear();
                eventFanc = new EventDelegate(this, "DoChangeCompareKind");
                this.m_AdvForm_Btn_CheckKind.onClick.Add(eventFanc);
            }

            this.m_CBox_SetWhenDied = g_Func.GetChildComponent<UIToggle>(mAdvFormPnl.gameObject, C_AdvForm_CBox_SetWhenDied);
            if (m_CBox_SetWhenDied)
            {
                this.m_CBox_SetWhenDied.onChange.Clear();
                eventFanc = new EventDelegate(this, "DoToggleWhenDied");
                eventFanc.parameters[0].value = m_CBox_SetWhenDied;
                this.m_CBox_SetWhenDied.onChange.Add(eventFanc);
                this.m_CBox_SetWhenDied.value = false;
            }

            // Each threshold label starts at "0", and its input reports edits through a
            // parameterless handler that parses the label text.
            this.m_AdvForm_Lab_HPLess = g_Func.GetChildComponent<UILabel>(this.mAdvFormPnl.gameObject, C_AdvForm_Lab_HPLess);
            if (this.m_AdvForm_Lab_HPLess)
            {
                this.SetLabelMsg(this.m_AdvForm_Lab_HPLess, "0");
                cInput = this.m_AdvForm_Lab_HPLess.GetComponent<UIInput>();
                if (cInput)
                {
                    cInput.onChange.Clear();
                    cInput.onChange.Add(new EventDelegate(this, "DoSetAdvFormHPValue"));
                }
            }

            this.m_AdvForm_Lab_SPLess = g_Func.GetChildComponent<UILabel>(this.mAdvFormPnl.gameObject, C_AdvForm_Lab_SPLess);
            if (this.m_AdvForm_Lab_SPLess)
            {
                this.SetLabelMsg(this.m_AdvForm_Lab_SPLess, "0");
                cInput = this.m_AdvForm_Lab_SPLess.GetComponent<UIInput>();
                if (cInput)
                {
                    cInput.onChange.Clear();
                    cInput.onChange.Add(new EventDelegate(this, "DoSetAdvFormSPValue"));
                }
            }

            this.m_AdvForm_Lab_HPLess_Enemy = g_Func.GetChildComponent<UILabel>(this.mAdvFormPnl.gameObject, C_AdvForm_Lab_HPLess_Enemy);
            if (this.m_AdvForm_Lab_HPLess_Enemy)
            {
                this.SetLabelMsg(this.m_AdvForm_Lab_HPLess_Enemy, "0");
                cInput = this.m_AdvForm_Lab_HPLess_Enemy.GetComponent<UIInput>();
                if (cInput)
                {
                    cInput.onChange.Clear();
                    cInput.onChange.Add(new EventDelegate(this, "DoSetAdvFormHPValue_Value"));
                }
            }

            this.m_AdvForm_LessThanHP_Btn_CurChoose = g_Func.GetChildComponent<UIButton>(this.mAdvFormPnl.gameObject, C_AdvForm_Btn_SideHPList_CurChoose);
            this.m_AdvForm_LessThanHP_Parent_List = g_Func.GetChildComponent<Transform>(this.mAdvFormPnl.gameObject, C_AdvForm_Btn_SideHPList_List);

            // The current-choice button toggles its own option list. DoChangePopListVisible also
            // closes every other open list.
            if (m_AdvForm_LessThanHP_Btn_CurChoose)
            {
                this.m_AdvForm_LessThanHP_Btn_CurChoose.onClick.Clear();
                eventFanc = new EventDelegate(this, "DoChangePopListVisible");
                eventFanc.parameters[0].value = this.m_AdvForm_LessThanHP_Parent_List;
                this.m_AdvForm_LessThanHP_Btn_CurChoose.onClick.Add(eventFanc);
            }
            if (m_AdvForm_LessThanHP_Parent_List)
            {
                // Options 1 to 3 are cast to E_SideType, and the button and list are passed so the
                // handler can update the button sprite and close the list.
                for (int i = 1; i <= 3; i++)
                {
                    cUIBtn = g_Func.GetChildComponent<UIButton>(this.mAdvFormPnl.gameObject, string.Format(C_AdvForm_Btn_SideHPList_List_Btn, i));
                    if (cUIBtn)
                    {
                        cUIBtn.onClick.Clear();
                        eventFanc = new EventDelegate(this, "DoChooseCompareHPWho");
                        eventFanc.parameters[0].value = (E_SideType)i;
                        eventFanc.parameters[1].value = this.m_AdvForm_LessThanHP_Btn_CurChoose;
                        eventFanc.parameters[2].value = this.m_AdvForm_LessThanHP_Parent_List;
                        cUIBtn.onClick.Add(eventFanc);    
                    }
                }
                g_Func.SetGOActive(this.m_AdvForm_LessThanHP_Parent_List.gameObject, false);
            }

            this.m_AdvForm_LessThanSP_Btn_CurChoose = g_Func.GetChildComponent<UIButton>(this.mAdvFormPnl.gameObject, C_AdvForm_Btn_SideSPList_CurChoose);
            this.m_AdvForm_LessThanSP_Parent_List = g_Func.GetChildComponent<Transform>(this.mAdvFormPnl.gameObject, C_AdvForm_Btn_SideSPList_List);
            if (m_AdvForm_LessThanSP_Btn_CurChoose)
            {
                this.m_AdvForm_LessThanSP_Btn_CurChoose.onClick.Clear();
                eventFanc = new EventDelegate(this, "DoChangePopListVisible");
                eventFanc.parameters[0].value = this.m_AdvForm_LessThanSP_Parent_List;
                this.m_AdvForm_LessThanSP_Btn_CurChoose.onClick.Add(eventFanc);
            }
            if (m_AdvForm_LessThanSP_Parent_List)
            {
                for (int i = 1; i <= 3; i++)
                {
                    cUIBtn = g_Func.GetChildComponent<UIButton>(this.mAdvFormPnl.gameObject, string.Format(C_AdvForm_Btn_SideSPList_List_Btn, i));
                    if (cUIBtn)
                    {
                        cUIBtn.onClick.Clear();
                        eventFanc = new EventDelegate(this, "DoChooseCompareSPWho");
                        eventFanc.parameters[0].value = (E_SideType)i;
                        eventFanc.parameters[1].value = this.m_AdvForm_LessThanSP_Btn_CurChoose;
                        eventFanc.parameters[2].value = this.m_AdvForm_LessThanSP_Parent_List;
                        cUIBtn.onClick.Add(eventFanc);
                    }
                }
                g_Func.SetGOActive(this.m_AdvForm_LessThanSP_Parent_List.gameObject, false);
            }

            // Confirm and cancel are looked up under the advanced panel, using the same name
            // constants as the select form's buttons.
            cThisBtn = g_Func.GetChildComponent<UIButton>(this.mAdvFormPnl.gameObject, C_SelectForm_Btn_Confirm);
            if (cThisBtn != null)
            {
                cThisBtn.onClick.Clear();
                cThisBtn.onClick.Add(new EventDelegate(this, "DoAdvForm_Confirm"));
            }
            cThisBtn = g_Func.GetChildComponent<UIButton>(this.mAdvFormPnl.gameObject, C_SelectForm_Btn_Cancel);
            if (cThisBtn != null)
            {
                cThisBtn.onClick.Clear();
                cThisBtn.onClick.Add(new EventDelegate(this, "DoAdvForm_RecoverSetting"));
            }

            this.m_AdvForm_Spr_UseSkill_1 = g_Func.GetChildComponent<UISprite>(this.mAdvFormPnl.gameObject, C_AdvForm_Spr_UseSkill_1);
            if (this.m_AdvForm_Spr_UseSkill_1)
            {
                cEvent = this.m_AdvForm_Spr_UseSkill_1.GetComponent<UIEventTrigger>();
                if (cEvent)
                {
                    cEvent.onClick.Clear();
                    cEvent.onClick.Add(new EventDelegate(this, "DoSetSkill1"));
                }
            }

            this.m_AdvForm_Spr_UseSkill_2 = g_Func.GetChildComponent<UISprite>(this.mAdvFormPnl.gameObject, C_AdvForm_Spr_UseSkill_2);
            if (this.m_AdvForm_Spr_UseSkill_2)
            {
                cEvent = this.m_AdvForm_Spr_UseSkill_2.GetComponent<UIEventTrigger>();
                if (cEvent)
                {
                    cEvent.onClick.Clear();
                    cEvent.onClick.Add(new EventDelegate(this, "DoSetSkill2"));
                }
            }

            // Links the three round rows. Each row's current-choice button and list are kept in
            // separate fields so ClosePopListBun and ChangeAdvSettingKind can reach them.
            for (int i = 1; i <= 3; i++)
            {
                cUIBtn = null;
                cPopListTrans = null;
                if (i == 1)
                {
                    this.m_RoundList1_Btn_CurChoose = g_Func.GetChildComponent<UIButton>(this.mAdvFormPnl.gameObject, string.Format(C_AdvForm_Btn_RoundList_CurChoose, i));
                    this.m_RoundList1_Parent_List = g_Func.GetChildComponent<Transform>(this.mAdvFormPnl.gameObject, string.Format(C_AdvForm_Btn_RoundList_List, i));
                    cUIBtn = m_RoundList1_Btn_CurChoose;
                    cPopListTrans = m_RoundList1_Parent_List;
                }
                else if (i == 2)
                {
                    this.m_RoundList2_Btn_CurChoose = g_Func.GetChildComponent<UIButton>(this.mAdvFormPnl.gameObject, string.Format(C_AdvForm_Btn_RoundList_CurChoose, i));
                    this.m_RoundList2_Parent_List = g_Func.GetChildComponent<Transform>(this.mAdvFormPnl.gameObject, string.Format(C_AdvForm_Btn_RoundList_List, i));
                    cUIBtn = m_RoundList2_Btn_CurChoose;
                    cPopListTrans = m_RoundList2_Parent_List;
                }
                else
                {
                    this.m_RoundList3_Btn_CurChoose = g_Func.GetChildComponent<UIButton>(this.mAdvFormPnl.gameObject, string.Format(C_AdvForm_Btn_RoundList_CurChoose, i));
                    this.m_RoundList3_Parent_List = g_Func.GetChildComponent<Transform>(this.mAdvFormPnl.gameObject, string.Format(C_AdvForm_Btn_RoundList_List, i));
                    cUIBtn = m_RoundList3_Btn_CurChoose;
                    cPopListTrans = m_RoundList3_Parent_List;
                }
                if (cUIBtn)
                {
                    cUIBtn.onClick.Clear();
                    eventFanc = new EventDelegate(this, "DoChangePopListVisible");
                    eventFanc.parameters[0].value = cPopListTrans;
                    cUIBtn.onClick.Add(eventFanc);
                }
                if (cPopListTrans)
                {
                    // Each option passes a 0-based round index (row minus one) and the option
                    // number cast to E_ToWho. For example, row 2, option 3 passes index 1 and
                    // (E_ToWho)3.
                    for (int j = 1; j <= 3; j++)
                    {
                        cThisBtn = g_Func.GetChildComponent<UIButton>(this.mAdvFormPnl.gameObject, string.Format(C_AdvForm_Btn_RoundList_List_Btn, i, j));
                        if (cThisBtn)
                        {
                            cThisBtn.onClick.Clear();
                            eventFanc = new EventDelegate(this, "DoChooseRoundTarget");
                            eventFanc.parameters[0].value = i -1;
                            eventFanc.parameters[1].value = (E_ToWho)j;
                            eventFanc.parameters[2].value = cUIBtn;
                            eventFanc.parameters[3].value = cPopListTrans;
                            cThisBtn.onClick.Add(eventFanc);
                        } 
                    }
                    g_Func.SetGOActive(cPopListTrans.gameObject, false);
                }
            }

            this.m_AdvForm_Spr_RoundDo_1 = g_Func.GetChildComponent<UISprite>(this.mAdvFormPnl.gameObject, C_AdvForm_Spr_RoundDo_1);
            if (this.m_AdvForm_Spr_RoundDo_1)
            {
                cEvent = this.m_AdvForm_Spr_RoundDo_1.GetComponent<UIEventTrigger>();
                if (cEvent)
                {
                    cEvent.onClick.Clear();
                    cEvent.onClick.Add(new EventDelegate(this, "DoSetRoundDo1"));
                }
            }
            this.m_AdvForm_Spr_RoundDo_2 = g_Func.GetChildComponent<UISprite>(this.mAdvFormPnl.gameObject, C_AdvForm_Spr_RoundDo_2);
            if (this.m_AdvForm_Spr_RoundDo_2)
            {
                cEvent = this.m_AdvForm_Spr_RoundDo_2.GetComponent<UIEventTrigger>();
                if (cEvent)
                {
                    cEvent.onClick.Clear();
                    cEvent.onClick.Add(new EventDelegate(this, "DoSetRoundDo2"));
                }
            }
            this.m_AdvForm_Spr_RoundDo_3 = g_Func.GetChildComponent<UISprite>(this.mAdvFormPnl.gameObject, C_AdvForm_Spr_RoundDo_3);
            if (this.m_AdvForm_Spr_RoundDo_3)
            {
                cEvent = this.m_AdvForm_Spr_RoundDo_3.GetComponent<UIEventTrigger>();
                if (cEvent)
                {
                    cEvent.onClick.Clear();
                    cEvent.onClick.Add(new EventDelegate(this, "DoSetRoundDo3"));
                }
            }

            this.m_AdvForm_Spr_WhenHpLess = g_Func.GetChildComponent<UISprite>(this.mAdvFormPnl.gameObject, C_AdvForm_Spr_WhenHpLess);
            if (this.m_AdvForm_Spr_WhenHpLess)
            {
                cEvent = this.m_AdvForm_Spr_WhenHpLess.GetComponent<UIEventTrigger>();
                if (cEvent)
                {
                    cEvent.onClick.Clear();
                    cEvent.onClick.Add(new EventDelegate(this, "DoSetWhenHpLess"));
                }
            }
            this.m_AdvForm_Spr_WhenSpLess = g_Func.GetChildComponent<UISprite>(this.mAdvFormPnl.gameObject, C_AdvForm_Spr_WhenSpLess);
            if (this.m_AdvForm_Spr_WhenSpLess)
            {
                cEvent = this.m_AdvForm_Spr_WhenSpLess.GetComponent<UIEventTrigger>();
                if (cEvent)
                {
                    cEvent.onClick.Clear();
                    cEvent.onClick.Add(new EventDelegate(this, "DoSetWhenSpLess"));
                }
            }
            this.m_AdvForm_Spr_WhenHpLess_Enemy = g_Func.GetChildComponent<UISprite>(this.mAdvFormPnl.gameObject, C_AdvForm_Spr_WhenHpLess_Enemy);
            if (this.m_AdvForm_Spr_WhenHpLess_Enemy)
            {
                cEvent = this.m_AdvForm_Spr_WhenHpLess_Enemy.GetComponent<UIEventTrigger>();
                if (cEvent)
                {
                    cEvent.onClick.Clear();
                    cEvent.onClick.Add(new EventDelegate(this, "DoSetWhenHpLess_Enemy"));
                }
            }

            // The target dropdown for the enemy-HP slot, whose options go to DoChooseToWho.
            this.m_LessThanHP_Enemy_Btn_CurChoose = g_Func.GetChildComponent<UIButton>(this.mAdvFormPnl.gameObject, C_AdvForm_Btn_ToWhoList_CurChoose);
            this.m_LessThanHP_Enemy_Parent_List = g_Func.GetChildComponent<Transform>(this.mAdvFormPnl.gameObject, C_AdvForm_Btn_ToWhoList_List);

            if (m_LessThanHP_Enemy_Btn_CurChoose)
            {
                this.m_LessThanHP_Enemy_Btn_CurChoose.onClick.Clear();
                eventFanc = new EventDelegate(this, "DoChangePopListVisible");
                eventFanc.parameters[0].value = this.m_LessThanHP_Enemy_Parent_List;
                this.m_LessThanHP_Enemy_Btn_CurChoose.onClick.Add(eventFanc);
            }
            if (m_LessThanHP_Enemy_Parent_List)
            {
                for (int i = 1; i <= 3; i++)
                {
                    cUIBtn = g_Func.GetChildComponent<UIButton>(this.mAdvFormPnl.gameObject, string.Format(C_AdvForm_Btn_ToWhoList_List_Btn, i));
                    if (cUIBtn)
                    {
                        cUIBtn.onClick.Clear();
                        eventFanc = new EventDelegate(this, "DoChooseToWho");
                        eventFanc.parameters[0].value = (E_ToWho)i;
                        eventFanc.parameters[1].value = this.m_LessThanHP_Enemy_Btn_CurChoose;
                        eventFanc.parameters[2].value = this.m_LessThanHP_Enemy_Parent_List;
                        cUIBtn.onClick.Add(eventFanc);    
                    }
                }
                g_Func.SetGOActive(this.m_LessThanHP_Enemy_Parent_List.gameObject, false);
            }

            this.m_AdvForm_Spr_WhenDied = g_Func.GetChildComponent<UISprite>(this.mAdvFormPnl.gameObject, C_AdvForm_Spr_WhenDied);
            if (this.m_AdvForm_Spr_WhenDied)
            {
                cEvent = this.m_AdvForm_Spr_WhenDied.GetComponent<UIEventTrigger>();
                if (cEvent)
                {
                    cEvent.onClick.Clear();
                    cEvent.onClick.Add(new EventDelegate(this, "DoSetWhenDied"));
                }
            }

            // The advanced panel starts hidden until Appear_AdvSettingForm is called.
            this.Disappear_AdvSettingForm();
            return true;
        }
        catch (Exception ex)
        {
            DebugLog.AddErrLog(this, ex);
            return false;
        }
    }

    /// <summary>
    /// Links the select panel found under the advanced panel: the close, cancel and confirm
    /// buttons, the target dropdown, the highlight frame and the action icons, then hides the
    /// panel. It needs mAdvFormPnl to be linked first.
    /// </summary>
    private bool Link_AdvSelectForm()
    {
        try
        {
            if (!this.mAdvFormPnl)
            {
                return false;
            }
            this.mSeleFormPnl = g_Func.GetChildComponent<UIPanel>(this.mAdvFormPnl.gameObject, C_SelectForm);
            if (!this.mSeleFormPnl)
            {
                return false;
            }
            UIEventTrigger cEvent = null;
            EventDelegate eventFanc = null;
            UIButton cThisBtn = null;

            // These two preview sprites show the chosen skill or item. The skill sprite's y
            // position also anchors the highlight frame.
            this.m_SelectForm_Spr_UseSkillPic = g_Func.GetChildComponent<UISprite>(this.mSeleFormPnl.gameObject, C_SelectForm_Spr_UseSkillPic);
            this.m_SelectForm_Spr_UseItemPic = g_Func.GetChildComponent<UISprite>(this.mSeleFormPnl.gameObject, C_SelectForm_Spr_UseItemPic);

            UIButton uiButton = g_Func.GetChildComponent<UIButton>(this.mSeleFormPnl.gameObject, C_SelectForm_Btn_Close_s);
            if (uiButton != null)
            {
                uiButton.onClick.Clear();
                uiButton.onClick.Add(new EventDelegate(this, "Disappear_AdvSelect"));
            }

            cThisBtn = g_Func.GetChildComponent<UIButton>(this.mSeleFormPnl.gameObject, C_SelectForm_Btn_Cancel);
            if (cThisBtn != null)
            {
                cThisBtn.onClick.Clear();
                cThisBtn.onClick.Add(new EventDelegate(this, "DoSelectForm_Cancel"));
            }
            cThisBtn = g_Func.GetChildComponent<UIButton>(this.mSeleFormPnl.gameObject, C_SelectForm_Btn_Confirm);
            if (cThisBtn != null)
            {
                cThisBtn.onClick.Clear();
                cThisBtn.onClick.Add(new EventDelegate(this, "DoSelectForm_Confirm"));
            }

            this.m_Btn_UseTargetList_CurChoose = g_Func.GetChildComponent<UIButton>(this.mSeleFormPnl.gameObject, C_SelectForm_Btn_UseTargetList_CurChoose);
            this.m_Btn_UseTargetList_Parent_List = g_Func.GetChildComponent<Transform>(this.mSeleFormPnl.gameObject, C_SelectForm_Btn_UseTargetList_List);

            if (m_Btn_UseTargetList_CurChoose)
            {
                this.m_Btn_UseTargetList_CurChoose.onClick.Clear();
                eventFanc = new EventDelegate(this, "DoChangePopListVisible");
                eventFanc.parameters[0].value = this.m_Btn_UseTargetList_Parent_List;
                this.m_Btn_UseTargetList_CurChoose.onClick.Add(eventFanc);
            }
            if (m_Btn_UseTargetList_Parent_List)
            {
                for (int i = 1; i <= 3; i++)
                {
                    cThisBtn = g_Func.GetChildComponent<UIButton>(this.mSeleFormPnl.gameObject, string.Format(C_SelectForm_Btn_UseTargetList_List_Btn, i));
                    if (cThisBtn)
                    {
                        cThisBtn.onClick.Clear();
                        eventFanc = new EventDelegate(this, "DoChooseToTarget");
                        eventFanc.parameters[0].value = (E_ToWho)i;
                        eventFanc.parameters[1].value = this.m_Btn_UseTargetList_CurChoose;
                        eventFanc.parameters[2].value = this.m_Btn_UseTargetList_Parent_List;
                        cThisBtn.onClick.Add(eventFanc);
                    }
                }
                g_Func.SetGOActive(this.m_Btn_UseTargetList_Parent_List.gameObject, false);
            }

            this.m_SelectForm_IconWord_UseTarget = g_Func.GetChildComponent<UISprite>(this.mSeleFormPnl.gameObject, C_SelectForm_IconWord_UseTarget);

            // The highlight frame starts hidden and appears only after an action icon is clicked.
            this.m_SelectForm_Spr_SelectFrame = g_Func.GetChildComponent<UISprite>(this.mSeleFormPnl.gameObject, C_SelectForm_Spr_SelectFrame);
            if (this.m_SelectForm_Spr_SelectFrame)
            {
                this.SetObjVisible(this.m_SelectForm_Spr_SelectFrame.gameObject, false);
            }
            // Each action icon passes its own sprite so SetSelectForm_Spr_SelectFrame can move the
            // frame over it.
            this.m_SelectForm_Spr_NormalAttack = g_Func.GetChildComponent<UISprite>(this.mSeleFormPnl.gameObject, C_SelectForm_Spr_NormalAttack);
            if (this.m_SelectForm_Spr_NormalAttack)
            {
                cEvent = this.m_SelectForm_Spr_NormalAttack.GetComponent<UIEventTrigger>();
                if (cEvent)
                {
                    cEvent.onClick.Clear();
                    eventFanc = new EventDelegate(this, "DoChooseNormalAttack");
                    eventFanc.parameters[0].value = this.m_SelectForm_Spr_NormalAttack;
                    cEvent.onClick.Add(eventFanc);
                }
            }
            this.m_SelectForm_Spr_Defense = g_Func.GetChildComponent<UISprite>(this.mSeleFormPnl.gameObject, C_SelectForm_Spr_Defense);
            if (this.m_SelectForm_Spr_Defense)
            {
                cEvent = this.m_SelectForm_Spr_Defense.GetComponent<UIEventTrigger>();
                if (cEvent)
                {
                    cEvent.onClick.Clear();
                    eventFanc = new EventDelegate(this, "DoChooseDefense");
                    eventFanc.parameters[0].value = this.m_SelectForm_Spr_Defense;
                    cEvent.onClick.Add(eventFanc);
                }
            }
            this.m_SelectForm_Spr_Flee = g_Func.GetChildComponent<UISprite>(this.mSeleFormPnl.gameObject, C_SelectForm_Spr_Flee);
            if (this.m_SelectForm_Spr_Flee)
            {
                cEvent = this.m_SelectForm_Spr_Flee.GetComponent<UIEventTrigger>();
                if (cEvent)
                {
                    cEvent.onClick.Clear();
                    eventFanc = new EventDelegate(this, "DoChooseFlee");
                    eventFanc.parameters[0].value = this.m_SelectForm_Spr_Flee;
                    cEvent.onClick.Add(eventFanc);
                }
            }
            this.m_SelectForm_Spr_UseSkill = g_Func.GetChildComponent<UISprite>(this.mSeleFormPnl.gameObject, C_SelectForm_Spr_UseSkill);
            if (this.m_SelectForm_Spr_UseSkill)
            {
                cEvent = this.m_SelectForm_Spr_UseSkill.GetComponent<UIEventTrigger>();
                if (cEvent)
                {
                    cEvent.onClick.Clear();
                    eventFanc = new EventDelegate(this, "DoOpenSkillForm");
                    eventFanc.parameters[0].value = this.m_SelectForm_Spr_UseSkill;
                    cEvent.onClick.Add(eventFanc);
                }
            }
            this.m_SelectForm_Spr_UseItem = g_Func.GetChildComponent<UISprite>(this.mSeleFormPnl.gameObject, C_SelectForm_Spr_UseItem);
            if (this.m_SelectForm_Spr_UseItem)
            {
                cEvent = this.m_SelectForm_Spr_UseItem.GetComponent<UIEventTrigger>();
                if (cEvent)
                {
                    cEvent.onClick.Clear();
                    eventFanc = new EventDelegate(this, "DoOpenItemForm");
                    eventFanc.parameters[0].value = this.m_SelectForm_Spr_UseItem;
                    cEvent.onClick.Add(eventFanc);
                }
            }

            this.Disappear_AdvSelect();
            return true;
        }
        catch (Exception ex)
        {
            DebugLog.AddErrLog(this, ex);
            return false;
        }
    }
    #endregion
    #endregion

    #region Appear

    /// <summary>
    /// Shows the advanced panel with any select form closed, then loads the current page into it.
    /// </summary>
    private void Appear_AdvSettingForm()
    {
        g_Func.SetGOActive(this.mAdvFormPnl, true);
        this.Disappear_AdvSelect();
        this.DoInfoToUI_AdvSettingForm();
    }

    private void Disappear_AdvSettingForm()
    {
        g_Func.SetGOActive(this.mAdvFormPnl, false);
    }

    /// <summary>
    /// Opens the select form for the slot in mESetWhoSkill. It closes every dropdown, syncs the
    /// target buttons' visibility, hides the highlight frame and blanks both previews. It shows the
    /// target chooser only for the round slots and the enemy-HP slot.
    /// </summary>
    private void Aappear_AdvSelect()
    {
        this.ClosePopListBun(null);
        this.CheckSetTargetBtnVisible();
        if (this.m_SelectForm_Spr_SelectFrame)
        {
            this.SetObjVisible(this.m_SelectForm_Spr_SelectFrame.gameObject, false);
        }
        g_Func.SetGOActive(this.mSeleFormPnl, true);
        this.SetSkillPic(this.m_SelectForm_Spr_UseSkillPic, this.m_EmptySkillInfo);
        this.SetSkillPic(this.m_SelectForm_Spr_UseItemPic, this.m_EmptySkillInfo);
        bool bShowTarget = false;
        if (this.mESetWhoSkill == E_SetWhoSkill.Round1
            || this.mESetWhoSkill == E_SetWhoSkill.Round2
            || this.mESetWhoSkill == E_SetWhoSkill.Round3
            || this.mESetWhoSkill == E_SetWhoSkill.LessThanHP_Enemy)
        {
            bShowTarget = true;
        }
        if (this.m_Btn_UseTargetList_CurChoose)
        {
            this.SetObjVisible(this.m_Btn_UseTargetList_CurChoose.gameObject, bShowTarget);
            if (bShowTarget)
            {
                // A null list makes DoChangePopListVisible do nothing, so this only sets the
                // button sprite from the staged target, and only if CheckCanSetTarget accepts that
                // target.
                this.DoChooseToTarget(this.m_TmpSkillInfo.EToWho, this.m_Btn_UseTargetList_CurChoose, null);
            }		
        }
        if (this.m_SelectForm_IconWord_UseTarget)
        {
            this.SetObjVisible(this.m_SelectForm_IconWord_UseTarget.gameObject, bShowTarget);
        }
    }

    /// <summary>
    /// Closing the select form also closes the item and skill forms it may have opened.
    /// </summary>
    private void Disappear_AdvSelect()
    {
        g_Func.SetGOActive(this.mSeleFormPnl, false);
        if (UI_ItemForm)
        { UI_ItemForm.Disappear(); }
        if (UI_SkillForm)
        { UI_SkillForm.Disappear(); }
    }

    #endregion

    /// <summary>
    /// Clamps a label's number to [iMin, iMax], writes the clamped text back and returns the value.
    /// Empty, unparsable or too-small text becomes iMin, and text above iMax becomes iMax. For
    /// example, with range 1 to 50, "abc" becomes 1 and "70" becomes 50. It returns -1 only when
    /// the label is null.
    /// </summary>
    private int GetInputNum(UILabel cLab, int iMin, int iMax)
    {
        int iRet = -1;
        if (!cLab)
        {
            return iRet;
        }
        if (string.IsNullOrEmpty(cLab.text))
        {
            cLab.text = iMin.ToString();
        }
        if (!int.TryParse(cLab.text, out iRet) || iRet < iMin)
        {
            cLab.text = iMin.ToString();
            iRet = iMin;
        }
        if (iRet > iMax)
        {
            cLab.text = iMax.ToString();
            return iMax;
        }
        return iRet;
    }

    public bool GetFormVisible()
    { return this.Visible; }

    /// <summary>
    /// Returns false when the select panel was never linked, and otherwise whether it is active.
    /// </summary>
    public bool GetSelectFormVisible()
    { 
        if (this.mSeleFormPnl == null) 
            return false;
        return this.mSeleFormPnl.gameObject.activeSelf;
    }
    #region Base Form

    /// <summary>
    /// The result is not used; the call only clamps the label text to 0 to 255.
    /// </summary>
    private void OnChangeDieNum(UILabel cLab, UIInput uiinput)
    {
        this.GetInputNum(cLab, 0, 255);
    }

    /// <summary>
    /// Clamps to 1 to 50, then pushes the clamped text back into the input when it differs, so the
    /// input's own value does not keep the out-of-range text.
    /// </summary>
    private void OnChangeThingGrid(UILabel cLab, UIInput uiinput)
    {
        this.GetInputNum(cLab, 1, 50);
        if (cLab != null && uiinput != null && !string.Equals(cLab.text, uiinput.value))
        {
            uiinput.value = cLab.text;
        }
    }

    /// <summary>
    /// The repair panel's visibility follows the auto-repair checkbox. Opening the panel refreshes
    /// the owned quantity for both tool slots.
    /// </summary>
    private void OpenRepairToolsForm(UIToggle uiToggle)
    {
        if (uiToggle == null)
        {
            return;
        }

        g_Func.SetGOActive(m_RepairToolsForm, uiToggle.value);
        if (uiToggle.value == true)
        {
            for (int i = 1; i <= 2; i++)
            {
                SetRepairToolTotalQuant(i);
            }
        }
    }

    private void CloseRepairToolsForm()
    {
        g_Func.SetGOActive(m_RepairToolsForm, false);
    }

    /// <summary>
    /// Records which repair slot is being chosen and raises the flag before opening the item form.
    /// </summary>
    private void OpenChooseRepairToolsForm(int iToolIdx)
    {
        miRepairToolIdx = iToolIdx;
        mbChooseRepairToolID = true;
        if (UI_ItemForm)
        {
            UI_ItemForm.TriggerAppear();    
        }
    }

    /// <summary>
    /// Copies AutoPlay's stored base settings into the widgets. Checkboxes map by flag index, and
    /// stored percentages become slider values by dividing by 100, so 50 gives 0.5. It also reloads
    /// the repair tools and the auto-throw sub-form.
    /// </summary>
    private void DoInfoToUI_Base()
    {
        for (int i = 1; i <= (int)E_AutoFlags.AutoThrow; i++)
        {
            if (this.FTogs[i] && AutoPlay.BaseFlags != null)
            {
                this.FTogs[i].value = AutoPlay.BaseFlags[i];
            }
        }

        if (this.FPlrDieNumLab)
        {
            this.FPlrDieNumLab.text = AutoPlay.MaxPlayerDie.ToString();
        }

        if (this.FNpcDieNumLab)
        {
            this.FNpcDieNumLab.text = AutoPlay.MaxFNpcDie.ToString();
        }

        if (this.FEatGrids != null && this.FEatGrids[CUI_AutoPlayForm.C_EatLabIdx_Start])
        {
            this.FEatGrids[CUI_AutoPlayForm.C_EatLabIdx_Start].text = AutoPlay.EatIdxStart.ToString();
        }

        if (this.FEatGrids != null && this.FEatGrids[CUI_AutoPlayForm.C_EatLabIdx_End])
        {
            this.FEatGrids[CUI_AutoPlayForm.C_EatLabIdx_End].text = AutoPlay.EatIdxEnd.ToString();
        }

        if (this.FSBars != null && this.FSBars[1])
        {
            this.FSBars[1].value = (float)AutoPlay.EatPerHp_PPL / 100;
        }

        if (this.FSBars != null && this.FSBars[2])
        {
            this.FSBars[2].value = (float)AutoPlay.EatPerSp_PPL / 100;
        }

        if (this.FSBars != null && this.FSBars[3])
        {
            this.FSBars[3].value = (float)AutoPlay.EatPerHp_Npc / 100;
        }

        if (this.FSBars != null && this.FSBars[4])
        {
            this.FSBars[4].value = (float)AutoPlay.EatPerSp_Npc / 100;
        }

        // Repair slots 1 and 2 are loaded through SetRepairToolID for the icon and the count.
        // TmpRepairTools is written again afterwards, so the slot holds the stored ID even when
        // SetRepairToolID returns early for it.
        ushort iRepairToolID = 0;
        for (int idx = 1; idx <= 2; idx++)
        {
            iRepairToolID = AutoPlay.GetRepairToolID(idx);
            SetRepairToolID(idx, iRepairToolID);
            TmpRepairTools[idx] = iRepairToolID;
        }

        if (m_AutoThrowForm != null)
        {
            m_AutoThrowForm.OnOpenSetData();    
        }
    }

    /// <summary>
    /// When the Player toggle is off, turning it on runs DoChoosePlayerPage through its change
    /// event, which reloads the page. Otherwise the current page is reloaded directly.
    /// </summary>
    private void DoInfoToUI_AdvSettingForm()
    {
        if (this.m_AdvForm_Tog_Player && !this.m_AdvForm_Tog_Player.value)
        {
            this.m_AdvForm_Tog_Player.value = true;
        }
        else
        {
            this.ChangeAdvSettingKind(mECurAdvSettingKind); 
        }
    }

    /// <summary>
    /// Hides every dropdown list except the one passed in. Passing null hides all of them.
    /// </summary>
    private void ClosePopListBun(Transform tIgnoralThisObj)
    {
        if (this.m_RoundList1_Parent_List && this.m_RoundList1_Parent_List != tIgnoralThisObj)
        {
            this.SetObjVisible(this.m_RoundList1_Parent_List.gameObject, false);
        }
        if (this.m_RoundList2_Parent_List && this.m_RoundList2_Parent_List != tIgnoralThisObj)
        {
            this.SetObjVisible(this.m_RoundList2_Parent_List.gameObject, false);
        }
        if (this.m_RoundList3_Parent_List && this.m_RoundList3_Parent_List != tIgnoralThisObj)
        {
            this.SetObjVisible(this.m_RoundList3_Parent_List.gameObject, false);
        }
        if (this.m_AdvForm_LessThanHP_Parent_List && this.m_AdvForm_LessThanHP_Parent_List != tIgnoralThisObj)
        {
            this.SetObjVisible(this.m_AdvForm_LessThanHP_Parent_List.gameObject, false);
        }
        if (this.m_AdvForm_LessThanSP_Parent_List && this.m_AdvForm_LessThanSP_Parent_List != tIgnoralThisObj)
        {
            this.SetObjVisible(this.m_AdvForm_LessThanSP_Parent_List.gameObject, false);
        }
        if (this.m_LessThanHP_Enemy_Parent_List && this.m_LessThanHP_Enemy_Parent_List != tIgnoralThisObj)
        {
            this.SetObjVisible(this.m_LessThanHP_Enemy_Parent_List.gameObject, false);
        }
        if (this.m_Btn_UseTargetList_Parent_List && this.m_Btn_UseTargetList_Parent_List != tIgnoralThisObj)
        {
            this.SetObjVisible(this.m_Btn_UseTargetList_Parent_List.gameObject, false);
        }
    }

    /// <summary>
    /// A slot's target button is shown only when that slot holds a non-zero ID, because an empty
    /// slot has no target to choose.
    /// </summary>
    private void CheckSetTargetBtnVisible()
    { 
        bool bSetVisible = this.m_AdvSettingInfo.ID_LessThanHP_Enemy.ID > 0;
        if (this.m_LessThanHP_Enemy_Btn_CurChoose)
        {
            this.SetObjVisible(m_LessThanHP_Enemy_Btn_CurChoose.gameObject, bSetVisible);
        }

        if (this.m_AdvSettingInfo.IDList_Round.Length >= 3)
        {
            bSetVisible = this.m_AdvSettingInfo.IDList_Round[0].ID > 0;
            if (this.m_RoundList1_Btn_CurChoose)
            {
                this.SetObjVisible(m_RoundList1_Btn_CurChoose.gameObject, bSetVisible);
            }
            bSetVisible = this.m_AdvSettingInfo.IDList_Round[1].ID > 0;
            if (this.m_RoundList2_Btn_CurChoose)
            {
                this.SetObjVisible(m_RoundList2_Btn_CurChoose.gameObject, bSetVisible);
            }
            bSetVisible = this.m_AdvSettingInfo.IDList_Round[2].ID > 0;
            if (this.m_RoundList3_Btn_CurChoose)
            {
                this.SetObjVisible(m_RoundList3_Btn_CurChoose.gameObject, bSetVisible);
            }
        }
    }

    /// <summary>
    /// Rebuilds the working copy from AutoPlay's stored settings for the given kind and pushes
    /// every field into the widgets. Kinds beyond Pet are ignored. Calling it discards all unsaved
    /// advanced edits.
    /// </summary>
    private void ChangeAdvSettingKind(E_AdvSettingKind eAdvSettingKind)
    {
        if (eAdvSettingKind > E_AdvSettingKind.Pet)
        {
            return;
        }
        this.ClosePopListBun(null);

        this.m_AdvSettingInfo = new rAdvSettingInfo();
        this.m_AdvSettingInfo.Init();
        this.m_AdvSettingInfo.CopyFrom(AutoPlay.GetAdvSettingInfo(eAdvSettingKind));
        if (this.m_CBox_SetSkillUse)
        {
            this.m_CBox_SetSkillUse.value = this.m_AdvSettingInfo.UseAssignSkill;
        }
        if (this.m_AdvSettingInfo.IDList_Order.Length >= 2)
        {
            this.SetSkillPic(this.m_AdvForm_Spr_UseSkill_1, this.m_AdvSettingInfo.IDList_Order[0]);
            this.SetSkillPic(this.m_AdvForm_Spr_UseSkill_2, this.m_AdvSettingInfo.IDList_Order[1]);
        }
        if (this.m_CBox_SetRound)
        {
            this.m_CBox_SetRound.value = this.m_AdvSettingInfo.UseOnRound;
        }
        if (this.m_AdvSettingInfo.IDList_Round.Length >= 3)
        {
            this.SetSkillPic(this.m_AdvForm_Spr_RoundDo_1, this.m_AdvSettingInfo.IDList_Round[0]);
            if (this.m_RoundList1_Parent_List)
            {
                this.SetObjVisible(this.m_RoundList1_Parent_List.gameObject, false);
            }
            // The round target is applied through DoChooseRoundTarget with a null list, so it is
            // validated and drawn without toggling a dropdown.
            this.DoChooseRoundTarget(0, this.m_AdvSettingInfo.IDList_Round[0].EToWho, this.m_RoundList1_Btn_CurChoose, null);
            this.SetSkillPic(this.m_AdvForm_Spr_RoundDo_2, this.m_AdvSettingInfo.IDList_Round[1]);
            if (this.m_RoundList2_Parent_List)
            {
                this.SetObjVisible(this.m_RoundList2_Parent_List.gameObject, false);
            }
            this.DoChooseRoundTarget(1, this.m_AdvSettingInfo.IDList_Round[1].EToWho, this.m_RoundList2_Btn_CurChoose, null);
            this.SetSkillPic(this.m_AdvForm_Spr_RoundDo_3, this.m_AdvSettingInfo.IDList_Round[2]);
            if (this.m_RoundList3_Parent_List)
            {
                this.SetObjVisible(this.m_RoundList3_Parent_List.gameObject, false);
            }
            this.DoChooseRoundTarget(2, this.m_AdvSettingInfo.IDList_Round[2].EToWho, this.m_RoundList3_Btn_CurChoose, null);
        }

        if (this.m_CBox_SetWhenHPSP)
        {
            this.m_CBox_SetWhenHPSP.value = this.m_AdvSettingInfo.UseOnWhenHPSP;
        }
        // The stored side choices go through the same validation as user clicks. When a stored
        // side is rejected, a notice appears and the button keeps its previous sprite.
        this.DoChooseCompareHPWho(this.m_AdvSettingInfo.ESideType_LessThanHP, this.m_AdvForm_LessThanHP_Btn_CurChoose, null);
        this.SetLabelMsg(this.m_AdvForm_Lab_HPLess, this.m_AdvSettingInfo.HPValue.ToString());
        this.SetSkillPic(this.m_AdvForm_Spr_WhenHpLess, this.m_AdvSettingInfo.ID_LessThanHP);
        this.DoChooseCompareSPWho(this.m_AdvSettingInfo.ESideType_LessThanSP, this.m_AdvForm_LessThanSP_Btn_CurChoose, null);
        this.SetLabelMsg(this.m_AdvForm_Lab_SPLess, this.m_AdvSettingInfo.SPValue.ToString());
        this.SetSkillPic(this.m_AdvForm_Spr_WhenSpLess, this.m_AdvSettingInfo.ID_LessThanSP);
        if (this.m_CBox_SetWhenHPSP_Enemy)
        {
            this.m_CBox_SetWhenHPSP_Enemy.value = this.m_AdvSettingInfo.UseOnWhenHPSP_Enemy;
        }

        this.SetLabelMsg(this.m_AdvForm_Lab_HPLess_Enemy, this.m_AdvSettingInfo.HPValue_Enemy.ToString());
        this.SetSkillPic(this.m_AdvForm_Spr_WhenHpLess_Enemy, this.m_AdvSettingInfo.ID_LessThanHP_Enemy);
        this.DoChooseToWho(this.m_AdvSettingInfo.ID_LessThanHP_Enemy.EToWho, this.m_LessThanHP_Enemy_Btn_CurChoose, null);
        this.SetCompareKind(this.m_AdvSettingInfo.ECompareKind_HP_Enemy);

        if (this.m_CBox_SetWhenDied)
        {
            this.m_CBox_SetWhenDied.value = this.m_AdvSettingInfo.UseOnDie;
        }
        this.SetSkillPic(this.m_AdvForm_Spr_WhenDied, this.m_AdvSettingInfo.ID_OnDie);
        // Runs last so visibility reflects the slot IDs just loaded.
        this.CheckSetTargetBtnVisible();
    }


    /// <summary>
    /// Draws a slot entry on a sprite. ID 0 clears the atlas and sprite name, a skill uses the
    /// skill icon and an item uses the item icon. A non-zero ID of any other kind leaves the
    /// picture as it was. The sprite is made visible in every case where it is not null.
    /// </summary>
    private void SetSkillPic(UISprite uipic, rAutoPlaySkillInfo autoPlaySkillInfo)
    {
        if (uipic == null)
        {
            return;
        }

        if (autoPlaySkillInfo.ID == 0)
        {
            uipic.atlas = null;
            uipic.spriteName = string.Empty;
        }
        else
        {
            if (autoPlaySkillInfo.EIDKind == E_IDKind.SKill)
            {
                SkillData.SetSkillPic(autoPlaySkillInfo.ID, uipic, true);
            }
            else if (autoPlaySkillInfo.EIDKind == E_IDKind.Item)
            {
                ItemData.SetSkillPic(autoPlaySkillInfo.ID, uipic);    
            }
        }
        this.SetObjVisible(uipic.gameObject, true);
    }

    #endregion

    #region Base Form

    /// <summary>
    /// Copies the base widgets into AutoPlay. The number labels are cast to byte, within range
    /// because of the clamping input handlers. Slider values are scaled by 100 and floored, so
    /// 0.456 becomes 45. It also commits the staged repair tools and the auto-throw settings.
    /// </summary>
    private void DoUIModifyInfo_Base()
    {
        int iTmp = 0;

        for (int i = 1; i <= (int)E_AutoFlags.AutoThrow; i++)
        {
            if (this.FTogs[i])
            {
                AutoPlay.ModifyCheckFlag((E_AutoFlags)i, this.FTogs[i].value);
            }
        }

        if (this.FPlrDieNumLab && int.TryParse(this.FPlrDieNumLab.text, out iTmp))
        {
            AutoPlay.MaxPlayerDie = (byte)iTmp;
        }

        if (this.FNpcDieNumLab && int.TryParse(this.FNpcDieNumLab.text, out iTmp))
        {
            AutoPlay.MaxFNpcDie = (byte)iTmp;
        }

        if (this.FEatGrids != null && this.FEatGrids[CUI_AutoPlayForm.C_EatLabIdx_Start] && int.TryParse(this.FEatGrids[CUI_AutoPlayForm.C_EatLabIdx_Start].text, out iTmp))
        {
            AutoPlay.EatIdxStart = (byte)iTmp;
        }

        if (this.FEatGrids != null && this.FEatGrids[CUI_AutoPlayForm.C_EatLabIdx_End] && int.TryParse(this.FEatGrids[CUI_AutoPlayForm.C_EatLabIdx_End].text, out iTmp))
        {
            AutoPlay.EatIdxEnd = (byte)iTmp;
        }

        if (this.FSBars != null && this.FSBars[1])
        {
            AutoPlay.EatPerHp_PPL = (byte)Mathf.FloorToInt(this.FSBars[1].value * 100);
        }

        if (this.FSBars != null && this.FSBars[2])
        {
            AutoPlay.EatPerSp_PPL = (byte)Mathf.FloorToInt(this.FSBars[2].value * 100);
        }

        if (this.FSBars != null && this.FSBars[3])
        {
            AutoPlay.EatPerHp_Npc = (byte)Mathf.FloorToInt(this.FSBars[3].value * 100);
        }

        if (this.FSBars != null && this.FSBars[4])
        {
            AutoPlay.EatPerSp_Npc = (byte)Mathf.FloorToInt(this.FSBars[4].value * 100);
        }

        // TmpRepairTools holds the tools picked in the repair panel, and they reach AutoPlay only
        // here.
        for (int idx = 1; idx <= 2; idx++)
        {
            //Two of Repair Tool
            AutoPlay.SetRepairToolID(idx, TmpRepairTools[idx]);    
        }

        if (m_AutoThrowForm != null)
        {
            m_AutoThrowForm.SaveSetting();
        }

    }

    /// <summary>
    /// Starts auto play. The base widgets are written into AutoPlay and saved before the working
    /// flag is set, and the server message is built from those freshly written values, so this
    /// order must stay.
    /// </summary>
    public void DoStartWork()
    {
        if (AutoPlay != null)
        {
            AutoPlay.RefreshEatCheckValue();    
        }
        
        this.DoUIModifyInfo_Base();

        AutoPlay.Save();


        AutoPlay.IsWorking = true;
        AutoPlay.mbIsHandleThrow = false;
        // Auto fight in the current battle is switched on only when a fight is already in progress
        // and auto fight is enabled.
        if (WL.IsFighting && AutoPlay.IsAutoFight)
        {
            CFightUI.Instance.IsAutoFight = true;
        }
        // The payload is one character each for auto walk, remove broken equipment and auto
        // repair, then a fixed byte 2, then one word per repair-tool slot, 1 then 2.
        string strData = CBaseConnect.BoolToChar(AutoPlay.IsAutoWalk) + CBaseConnect.BoolToChar(AutoPlay.IsRemoveBrokenEquip);
        strData = strData + CBaseConnect.BoolToChar(AutoPlay.IsAutoRepair) + CBaseConnect.ByteToChar((byte)2);
        for (int idx = 1; idx <= 2; idx++)
        {
            //Two of Repair Tool
            strData = strData + CBaseConnect.WordToChar(AutoPlay.GetRepairToolID(idx));    
        }

        GameManager.FConnect.SedMessage((byte)GameMessageKind.AutoPlay,
            (byte)GameMessageType.AutoChangePlayer, strData);
        // The item image at AutoPlayIdx is given SelectedKind 10 when it was 0. DoStopWork sets it
        // back to 0 only if it is still 10.
        if (UI_ItemForm.ItemImage[AutoPlay.AutoPlayIdx].SelectedKind == 0)
        {
            UI_ItemForm.ItemImage[AutoPlay.AutoPlayIdx].SelectedKind = 10;
        }
        this.Disappear();
    }

    /// <summary>
    /// Stops auto play, clears the relogin setting and the walk flag, and resets AutoPlayIdx to 0.
    /// With bSendGS false the stop is applied locally without sending a message to the server. It
    /// finishes by hiding the form through DoDisappear.
    /// </summary>
    public void DoStopWork(bool bSendGS = true)
    {
        AutoPlay.IsWorking = false;
        AutoPlay.ClearReloginSetting();
        AutoPlay.ModifyCheckFlag(E_AutoFlags.Walk, false);
        if (UI_ItemForm.ItemImage[AutoPlay.AutoPlayIdx].SelectedKind == 10)
        {
            UI_ItemForm.ItemImage[AutoPlay.AutoPlayIdx].SelectedKind = 0;
        }
        AutoPlay.AutoPlayIdx = 0;
        if (bSendGS)
        {
            GameManager.FConnect.SedMessage((byte)GameMessageKind.AutoPlay,
                (byte)GameMessageType.AutoStopChangePlayer, string.Empty);    
        }
        
        this.DoDisappear();
    }

    #endregion

    #region Adv Setting Form

    /// <summary>
    /// The page handler has already switched mECurAdvSettingKind, so the unsaved edits in
    /// m_AdvSettingInfo belong to the other kind. They are stored under that kind before the new
    /// page loads.
    /// </summary>
    private void DoSaveAndBeforeChangePage()
    {
        if (this.mECurAdvSettingKind == E_AdvSettingKind.Player)
        {
            AutoPlay.SetAdvSettingInfo(E_AdvSettingKind.Pet, this.m_AdvSettingInfo);
        }
        else
        {
            AutoPlay.SetAdvSettingInfo(E_AdvSettingKind.Player, this.m_AdvSettingInfo);
        }
        this.DoChangePage();
    }

    /// <summary>
    /// Chosen on declining the save prompt, or when nothing changed. The edits are dropped because
    /// DoChangePage reloads from AutoPlay.
    /// </summary>
    private void DoNoSaveAndChangePage()
    {
        this.DoChangePage();
    }

    /// <summary>
    /// Runs when the Player page toggle changes. The deselect event is ignored. The previous kind
    /// is remembered so the comparison runs against the page being left, and a prompt appears only
    /// when that page has unsaved edits.
    /// </summary>
    private void DoChoosePlayerPage(UIToggle uiToggle)
    {
        if (uiToggle == null)
        {
            return;
        }
        if (!uiToggle.value)
        {
            return;
        }

        E_AdvSettingKind eOldAdvSettingKind = this.mECurAdvSettingKind;
        this.mECurAdvSettingKind = E_AdvSettingKind.Player;

        if (!IsAdvSettingChange(eOldAdvSettingKind))
        {
            this.DoNoSaveAndChangePage();
            return;
        }
        WarningMsgForm.showMsg(DoSaveAndBeforeChangePage, DoNoSaveAndChangePage, "宠物遥控器设定尚未储存，是否确定储存？");
    }

    /// <summary>
    /// Same flow as DoChoosePlayerPage, for the follower page, which uses the Pet kind.
    /// </summary>
    private void DoChooseFNpcPage(UIToggle uiToggle)
    {
        if (uiToggle == null)
        {
            return;
        }
        if (!uiToggle.value)
        {
            return;
        }

        E_AdvSettingKind eOldAdvSettingKind = this.mECurAdvSettingKind;
        this.mECurAdvSettingKind = E_AdvSettingKind.Pet;

        if (!IsAdvSettingChange(eOldAdvSettingKind))
        {
            this.DoNoSaveAndChangePage();
            return;
        }

        WarningMsgForm.showMsg(DoSaveAndBeforeChangePage, DoNoSaveAndChangePage, "玩家遥控器设定尚未储存，是否确定储存？");
    }

    /// <summary>
    /// Closes any open select form first so a slot edit from the old page cannot be confirmed into
    /// the new one.
    /// </summary>
    private void DoChangePage()
    {        
        this.Disappear_AdvSelect();
        this.ChangeAdvSettingKind(this.mECurAdvSettingKind);
    }

    private void DoToggleSkillUse(UIToggle uiToggle)
    {
        if (uiToggle == null)
        {
            return;
        }
        this.m_AdvSettingInfo.UseAssignSkill = uiToggle.value;
    }

    private void DoToggleRound(UIToggle uiToggle)
    {
        if (uiToggle == null)
        {
            return;
        }
        this.m_AdvSettingInfo.UseOnRound = uiToggle.value;
    }

    private void DoToggleWhenHPSP(UIToggle uiToggle)
    {
        if (uiToggle == null)
        {
            return;
        }
        this.m_AdvSettingInfo.UseOnWhenHPSP = uiToggle.value;
    }

    private void DoToggleWhenHPSP_Enemy(UIToggle uiToggle)
    {
        if (uiToggle == null)
        {
            return;
        }
        this.m_AdvSettingInfo.UseOnWhenHPSP_Enemy = uiToggle.value;
    }

    /// <summary>
    /// Flips the enemy-HP comparison between LessThan and MoreThan, treating any other value as
    /// MoreThan so it becomes LessThan, and then updates the button sprite.
    /// </summary>
    private void DoChangeCompareKind()
    {
        if (this.m_AdvSettingInfo.ECompareKind_HP_Enemy == E_CompareKind.LessThan)
        {
            this.m_AdvSettingInfo.ECompareKind_HP_Enemy = E_CompareKind.MoreThan;
        }
        else
        {
            this.m_AdvSettingInfo.ECompareKind_HP_Enemy = E_CompareKind.LessThan;
        }
        this.SetCompareKind(this.m_AdvSettingInfo.ECompareKind_HP_Enemy);
    }

    private void SetCompareKind(E_CompareKind eCompareKind)
    {
        if (this.m_AdvForm_Btn_CheckKind == null)
        {
            return;
        }
        if (eCompareKind == E_CompareKind.LessThan)
        {
            this.m_AdvForm_Btn_CheckKind.normalSprite = "Btn_Lessthan";
        }
        else
        {
            this.m_AdvForm_Btn_CheckKind.normalSprite = "Btn_Morethan";
        }
    }

    private void DoToggleWhenDied(UIToggle uiToggle)
    {
        if (uiToggle == null)
        {
            return;
        }
        this.m_AdvSettingInfo.UseOnDie = uiToggle.value;
    }



    /// <summary>
    /// Parses the label as an unsigned 16-bit number. A failed parse leaves 0, so "-5", "abc" or
    /// "70000" all store 0.
    /// </summary>
    private void DoSetAdvFormHPValue()
    {
        if (this.m_AdvForm_Lab_HPLess == null)
        {
            return;
        }
        UInt16 wValue = 0;
        UInt16.TryParse(this.m_AdvForm_Lab_HPLess.text, out wValue);
        this.m_AdvSettingInfo.HPValue = wValue;
    }

    private void DoSetAdvFormSPValue()
    {
        if (this.m_AdvForm_Lab_SPLess == null)
        {
            return;
        }
        UInt16 wValue = 0;
        UInt16.TryParse(this.m_AdvForm_Lab_SPLess.text, out wValue);
        this.m_AdvSettingInfo.SPValue = wValue;
    }

    private void DoSetAdvFormHPValue_Value()
    {
        if (this.m_AdvForm_Lab_HPLess_Enemy == null)
        {
            return;
        }
        UInt16 wValue = 0;
        UInt16.TryParse(this.m_AdvForm_Lab_HPLess_Enemy.text, out wValue);
        this.m_AdvSettingInfo.HPValue_Enemy = wValue;
    }

    /// <summary>
    /// Cycles the side My, then Player, then FollowNpc, then My again. Any value other than My or
    /// Player maps to My.
    /// </summary>
    private E_SideType GetNextSideType(E_SideType eCurSideType)
    {
        E_SideType eNextSetType = E_SideType.FollowNpc;
        if (eCurSideType == E_SideType.My)
        {
            eNextSetType = E_SideType.Player;
        }
        else if(eCurSideType == E_SideType.Player)
        {
            eNextSetType = E_SideType.FollowNpc;
        }
        else
        {
            eNextSetType = E_SideType.My;
        }
        return eNextSetType;    
    }

    /// <summary>
    /// Stores the working copy under the current page's kind and closes the advanced panel.
    /// AutoPlay.Save is called in DoStartWork.
    /// </summary>
    private void DoAdvForm_Confirm()
    {
        AutoPlay.SetAdvSettingInfo(this.mECurAdvSettingKind, this.m_AdvSettingInfo);
        this.Disappear_AdvSettingForm();
    }

    /// <summary>
    /// Cancel discards the edits by reloading the current page from AutoPlay.
    /// </summary>
    private void DoAdvForm_RecoverSetting()
    {
        ChangeAdvSettingKind(mECurAdvSettingKind);
    }

    #region Temp Ready Skill

    /// <summary>
    /// Opens the select form for ordered slot 1, staging the slot's current entry. The length guard
    /// keeps index 0 and 1 in range for both ordered slots.
    /// </summary>
    void DoSetSkill1()
    {
        this.mESetWhoSkill = E_SetWhoSkill.Order1;
        this.m_TmpSkillInfo.Init();
        if (this.m_AdvSettingInfo.IDList_Order.Length >= 2)
        {
            this.m_TmpSkillInfo = this.m_AdvSettingInfo.IDList_Order[0];    
        }
        this.Aappear_AdvSelect();
    }

    void DoSetSkill2()
    {
        this.mESetWhoSkill = E_SetWhoSkill.Order2;
        this.m_TmpSkillInfo.Init();
        if (this.m_AdvSettingInfo.IDList_Order.Length >= 2)
        {
            this.m_TmpSkillInfo = this.m_AdvSettingInfo.IDList_Order[1];
        }
        this.Aappear_AdvSelect();
    }

    /// <summary>
    /// The round handlers stage IDList_Round[0], [1] or [2] and need that array to have at least
    /// three entries.
    /// </summary>
    void DoSetRoundDo1()
    {
        this.mESetWhoSkill = E_SetWhoSkill.Round1;
        this.m_TmpSkillInfo.Init();
        if (this.m_AdvSettingInfo.IDList_Round.Length >= 3)
        {
            this.m_TmpSkillInfo = this.m_AdvSettingInfo.IDList_Round[0];
        }
        this.Aappear_AdvSelect();
    }

    void DoSetRoundDo2()
    {
        this.mESetWhoSkill = E_SetWhoSkill.Round2;
        this.m_TmpSkillInfo.Init();
        if (this.m_AdvSettingInfo.IDList_Round.Length >= 3)
        {
            this.m_TmpSkillInfo = this.m_AdvSettingInfo.IDList_Round[1];
        }
        this.Aappear_AdvSelect();
    }

    void DoSetRoundDo3()
    {
        this.mESetWhoSkill = E_SetWhoSkill.Round3;
        this.m_TmpSkillInfo.Init();
        if (this.m_AdvSettingInfo.IDList_Round.Length >= 3)
        {
            this.m_TmpSkillInfo = this.m_AdvSettingInfo.IDList_Round[2];
        }
        this.Aappear_AdvSelect();
    }

    /// <summary>
    /// Cycles the target EnemySide, then Player, then FollowNpc, then EnemySide again. Any
    /// unmatched value maps to EnemySide.
    /// </summary>
    private E_ToWho GetNextWho(E_ToWho eCurToWho)
    {
        E_ToWho eNextWho = E_ToWho.EnemySide;
        if (eCurToWho == E_ToWho.EnemySide)
        {
            eNextWho = E_ToWho.Player;
        }
        else if (eCurToWho == E_ToWho.Player)
        {
            eNextWho = E_ToWho.FollowNpc;
        }
        else
        {
            eNextWho = E_ToWho.EnemySide;
        }
        return eNextWho;
    }

    /// <summary>
    /// Toggles a dropdown list and closes all the others. Callers pass null to skip this when they
    /// only want to refresh a button.
    /// </summary>
    void DoChangePopListVisible(Transform transf)
    {
        if (transf)
        {
            g_Func.SetGOActive(transf.gameObject, !transf.gameObject.activeSelf);
            this.ClosePopListBun(transf);
        }
    }

    /// <summary>
    /// Sets a round slot's target. The index must fall within IDList_Round. The candidate target is
    /// tested on a local before the stored entry is written, so a rejected target leaves both the
    /// slot and the button sprite unchanged, apart from the notice. The list is toggled closed
    /// either way.
    /// </summary>
    void DoChooseRoundTarget(int iIdx, E_ToWho eToWho, UIButton tDestBtn, Transform transf)
    {
        if (iIdx < 0 || iIdx >= this.m_AdvSettingInfo.IDList_Round.Length)
        {
            return;
        }
        rAutoPlaySkillInfo autoPlaySkillInfo = this.m_AdvSettingInfo.IDList_Round[iIdx];
        autoPlaySkillInfo.EToWho = eToWho;
        if (this.CheckCanSetTarget(autoPlaySkillInfo))
        {
            this.m_AdvSettingInfo.IDList_Round[iIdx].EToWho = eToWho;
            if (tDestBtn)
            {
                tDestBtn.normalSprite = this.GetBtnNormalSpriteName(eToWho);
            }
        }
        DoChangePopListVisible(transf);
    }

    /// <summary>
    /// Same as DoChooseRoundTarget, for the enemy-HP slot.
    /// </summary>
    void DoChooseToWho(E_ToWho eToWho, UIButton tDestBtn, Transform transf)
    {
        rAutoPlaySkillInfo autoPlaySkillInfo = this.m_AdvSettingInfo.ID_LessThanHP_Enemy;
        autoPlaySkillInfo.EToWho = eToWho;
        if (this.CheckCanSetTarget(autoPlaySkillInfo))
        {
            this.m_AdvSettingInfo.ID_LessThanHP_Enemy.EToWho = eToWho;
            if (tDestBtn)
            {
                tDestBtn.normalSprite = this.GetBtnNormalSpriteName(eToWho);
            }
        }
        DoChangePopListVisible(transf);
    }

    /// <summary>
    /// Sets the HP side only if CheckCanSetCompareKind accepts it for the HP slot's skill. The list
    /// is closed either way.
    /// </summary>
    void DoChooseCompareHPWho(E_SideType eSideType, UIButton tDestBtn, Transform transf)
    {
        if (this.CheckCanSetCompareKind(eSideType, this.m_AdvSettingInfo.ID_LessThanHP))
        {
            this.m_AdvSettingInfo.ESideType_LessThanHP = eSideType;
            if (tDestBtn)
            {
                tDestBtn.normalSprite = this.GetBtnNormalSpriteName2(eSideType);
            }
        }
        DoChangePopListVisible(transf);
    }

    void DoChooseCompareSPWho(E_SideType eSideType, UIButton tDestBtn, Transform transf)
    {
        if (this.CheckCanSetCompareKind(eSideType, this.m_AdvSettingInfo.ID_LessThanSP))
        {
            this.m_AdvSettingInfo.ESideType_LessThanSP = eSideType;
            if (tDestBtn)
            {
                tDestBtn.normalSprite = this.GetBtnNormalSpriteName2(eSideType);
            }
        }
        DoChangePopListVisible(transf);
    }

    /// <summary>
    /// EnemySide and Player have their own sprites, and every other value uses the FollowNpc
    /// sprite.
    /// </summary>
    private string GetBtnNormalSpriteName(E_ToWho eToWho)
    {
        string strSpriteName = string.Empty;
        if (eToWho == E_ToWho.EnemySide)
        {
            strSpriteName = "Btn_EnemySide";
        }
        else if (eToWho == E_ToWho.Player)
        {
            strSpriteName = "Btn_PlayerSide";
        }
        else
        {
            strSpriteName = "Btn_FollowNpc";
        }
        return strSpriteName;
    }

    /// <summary>
    /// Unlike GetBtnNormalSpriteName, an unmatched side returns an empty sprite name.
    /// </summary>
    private string GetBtnNormalSpriteName2(E_SideType eSideType)
    {
        string strSpriteName = string.Empty;
        if (eSideType == E_SideType.My)
        {
            strSpriteName = "Btn_MySide";
        }
        else if (eSideType == E_SideType.Player)
        {
            strSpriteName = "Btn_PlayerSide";
        }
        else if (eSideType == E_SideType.FollowNpc)
        {
            strSpriteName = "Btn_FollowNpc";
        }
        return strSpriteName;
    }

    /// <summary>
    /// The trigger slots stage their current entry directly, with no Init or length guard, because
    /// they are single fields rather than arrays.
    /// </summary>
    void DoSetWhenHpLess()
    {
        this.mESetWhoSkill = E_SetWhoSkill.LessThanHP;
        this.m_TmpSkillInfo = this.m_AdvSettingInfo.ID_LessThanHP;
        this.Aappear_AdvSelect();
    }

    void DoSetWhenSpLess()
    {
        this.mESetWhoSkill = E_SetWhoSkill.LessThanSP;
        this.m_TmpSkillInfo = this.m_AdvSettingInfo.ID_LessThanSP;
        this.Aappear_AdvSelect();
    }

    void DoSetWhenHpLess_Enemy()
    {
        this.mESetWhoSkill = E_SetWhoSkill.LessThanHP_Enemy;
        this.m_TmpSkillInfo = this.m_AdvSettingInfo.ID_LessThanHP_Enemy;
        this.Aappear_AdvSelect();
    }

    void DoSetWhenDied()
    {
        this.mESetWhoSkill = E_SetWhoSkill.OnDie;
        this.m_TmpSkillInfo = this.m_AdvSettingInfo.ID_OnDie;
        this.Aappear_AdvSelect();
    }

    #endregion

  
    /// <summary>
    /// Writes the staged entry into the slot named by mESetWhoSkill and redraws that slot's icon.
    /// Slots with a target re-run target validation and refresh their target buttons. With None
    /// nothing is written. It always closes the select form and any open skill or item form.
    /// </summary>
    void DoSelectForm_Confirm()
    {
        switch (mESetWhoSkill)
        {
            case E_SetWhoSkill.Order1:
                if (m_AdvSettingInfo.IDList_Order.Length >= 2)
                {
                    this.m_AdvSettingInfo.IDList_Order[0] = this.m_TmpSkillInfo;
                    this.SetSkillPic(this.m_AdvForm_Spr_UseSkill_1, this.m_AdvSettingInfo.IDList_Order[0]);
                }
                break;
            case E_SetWhoSkill.Order2:
                if (m_AdvSettingInfo.IDList_Order.Length >= 2)
                {
                    this.m_AdvSettingInfo.IDList_Order[1] = this.m_TmpSkillInfo;
                    this.SetSkillPic(this.m_AdvForm_Spr_UseSkill_2, this.m_AdvSettingInfo.IDList_Order[1]);
                }
                break;
            case E_SetWhoSkill.Round1:
                if (m_AdvSettingInfo.IDList_Round.Length >= 3)
                {
                    this.m_AdvSettingInfo.IDList_Round[0] = this.m_TmpSkillInfo;
                    this.SetSkillPic(this.m_AdvForm_Spr_RoundDo_1, this.m_AdvSettingInfo.IDList_Round[0]);
                    // A newly chosen skill may not accept the target the slot had, so the target
                    // is validated again. A rejected target shows a notice, and the previous
                    // button sprite stays.
                    this.DoChooseRoundTarget(0, this.m_AdvSettingInfo.IDList_Round[0].EToWho, this.m_RoundList1_Btn_CurChoose, null);
                    this.CheckSetTargetBtnVisible();
                }
                break;
            case E_SetWhoSkill.Round2:
                if (m_AdvSettingInfo.IDList_Round.Length >= 3)
                {
                    this.m_AdvSettingInfo.IDList_Round[1] = this.m_TmpSkillInfo;
                    this.SetSkillPic(this.m_AdvForm_Spr_RoundDo_2, this.m_AdvSettingInfo.IDList_Round[1]);
                    this.DoChooseRoundTarget(1, this.m_AdvSettingInfo.IDList_Round[1].EToWho, this.m_RoundList2_Btn_CurChoose, null);
                    this.CheckSetTargetBtnVisible();
                }
                break;
            case E_SetWhoSkill.Round3:
                if (m_AdvSettingInfo.IDList_Round.Length >= 3)
                {
                    this.m_AdvSettingInfo.IDList_Round[2] = this.m_TmpSkillInfo;
                    this.SetSkillPic(this.m_AdvForm_Spr_RoundDo_3, this.m_AdvSettingInfo.IDList_Round[2]);
                    this.DoChooseRoundTarget(2, this.m_AdvSettingInfo.IDList_Round[2].EToWho, this.m_RoundList3_Btn_CurChoose, null);
                    this.CheckSetTargetBtnVisible();
                }
                break;
            case E_SetWhoSkill.LessThanHP:
                this.m_AdvSettingInfo.ID_LessThanHP = this.m_TmpSkillInfo;
                this.SetSkillPic(this.m_AdvForm_Spr_WhenHpLess, this.m_AdvSettingInfo.ID_LessThanHP);
                break;
            case E_SetWhoSkill.LessThanHP_Enemy:
                this.m_AdvSettingInfo.ID_LessThanHP_Enemy = this.m_TmpSkillInfo;
                this.SetSkillPic(this.m_AdvForm_Spr_WhenHpLess_Enemy, this.m_AdvSettingInfo.ID_LessThanHP_Enemy);
                this.DoChooseToWho(this.m_AdvSettingInfo.ID_LessThanHP_Enemy.EToWho, this.m_LessThanHP_Enemy_Btn_CurChoose, null);
                this.CheckSetTargetBtnVisible();
                break; 
            case E_SetWhoSkill.LessThanSP:
                this.m_AdvSettingInfo.ID_LessThanSP = this.m_TmpSkillInfo;
                this.SetSkillPic(this.m_AdvForm_Spr_WhenSpLess, this.m_AdvSettingInfo.ID_LessThanSP);
                break;
            case E_SetWhoSkill.OnDie:
                this.m_AdvSettingInfo.ID_OnDie = this.m_TmpSkillInfo;
                this.SetSkillPic(this.m_AdvForm_Spr_WhenDied, this.m_AdvSettingInfo.ID_OnDie);
                break;
        }
        this.Disappear_AdvSelect();

        if (UI_SkillForm != null && UI_SkillForm.IsVisible())
        {
            UI_SkillForm.Disappear();
        }
        if (UI_ItemForm != null && UI_ItemForm.IsVisible())
        {
            UI_ItemForm.Disappear();
        }
    }

    /// <summary>
    /// Re-initialises the staged entry and confirms it, so cancelling writes that re-initialised
    /// entry into the slot being edited.
    /// </summary>
    void DoSelectForm_Cancel()
    {
        this.m_TmpSkillInfo.Init();
        this.DoSelectForm_Confirm();
    }

    /// <summary>
    /// Sets the staged entry's target after the same validation the round slots use.
    /// Aappear_AdvSelect and SetTmpSkillInfo call it with a null list just to redraw the button.
    /// </summary>
    void DoChooseToTarget(E_ToWho eToWho, UIButton tDestBtn, Transform transf)
    {
        rAutoPlaySkillInfo autoPlaySkillInfo = this.m_TmpSkillInfo;
        autoPlaySkillInfo.EToWho = eToWho;
        if (this.CheckCanSetTarget(autoPlaySkillInfo))
        {
            this.m_TmpSkillInfo.EToWho = eToWho;
            if (tDestBtn)
            {
                tDestBtn.normalSprite = this.GetBtnNormalSpriteName(eToWho);
            }
        }
        DoChangePopListVisible(transf);
    }

    /// <summary>
    /// Stages the fixed skill ID 10001 and highlights its icon. The slot changes only when confirm
    /// is pressed.
    /// </summary>
    void DoChooseNormalAttack(UISprite uipic)
    {
        if (!this.CheckCanSet(E_IDKind.SKill, 10001))
        {
            return;
        }
        this.SetTmpSkillInfo(E_IDKind.SKill, 10001);
        this.SetSelectForm_Spr_SelectFrame(uipic, true);
    }

    /// <summary>
    /// Stages the fixed skill ID 60021, subject to CheckCanSet.
    /// </summary>
    void DoChooseDefense(UISprite uipic)
    {
        if (!this.CheckCanSet(E_IDKind.SKill, 60021))
        {
            return;
        }
        this.SetTmpSkillInfo(E_IDKind.SKill, 60021);
        this.SetSelectForm_Spr_SelectFrame(uipic, true);
    }

    /// <summary>
    /// Stages the fixed skill ID 60041, subject to CheckCanSet.
    /// </summary>
    void DoChooseFlee(UISprite uipic)
    {
        if (!this.CheckCanSet(E_IDKind.SKill, 60041))
        {
            return;
        }
        this.SetTmpSkillInfo(E_IDKind.SKill, 60041);
        this.SetSelectForm_Spr_SelectFrame(uipic, true);
    }

    /// <summary>
    /// Highlights the skill icon and swaps the item form for the skill form. The pick arrives
    /// later, through SetSelectFormSkillPic.
    /// </summary>
    void DoOpenSkillForm(UISprite uipic)
    {
        this.SetSelectForm_Spr_SelectFrame(uipic, true);
        if (UI_ItemForm)
        {
            UI_ItemForm.Disappear();
        }
        if (UI_SkillForm)
        {
            UI_SkillForm.TriggerAppear();
        }
    }

    void DoOpenItemForm(UISprite uipic)
    {
        this.SetSelectForm_Spr_SelectFrame(uipic, true);
        if (UI_SkillForm)
        {
            UI_SkillForm.Disappear();
        }
        if (UI_ItemForm)
        {
            UI_ItemForm.TriggerAppear();
        }
    }

    private void SetLabelMsg(UILabel uibabel, string strMsg)
    {
        if (uibabel)
        {
            uibabel.text = strMsg;
        }
    }

    /// <summary>
    /// Calls SetActive only when the state actually changes, and ignores a null object.
    /// </summary>
    private void SetObjVisible(GameObject tobj, bool bActive)
    {
        if (tobj)
        {
            if (tobj.activeSelf != bActive)
            {
                tobj.SetActive(bActive);    
            }
        }
    }

    /// <summary>
    /// Same mapping as GetBtnNormalSpriteName2, but an unmatched side leaves the current sprite
    /// instead of clearing it.
    /// </summary>
    private void SetAdvButtonPic(UIButton uiBtn, E_SideType eSideType)
    {
        if (uiBtn == null)
        {
            return;
        }
        if (eSideType == E_SideType.My)
        {
            uiBtn.normalSprite = "Btn_MySide";
        }
        else if (eSideType == E_SideType.Player)
        {
            uiBtn.normalSprite = "Btn_PlayerSide";
        }
        else if (eSideType == E_SideType.FollowNpc)
        {
            uiBtn.normalSprite = "Btn_FollowNpc";
        }
    }

    /// <summary>
    /// Same mapping as GetBtnNormalSpriteName, except that only FollowNpc sets the third sprite.
    /// Unmatched values leave the sprite unchanged.
    /// </summary>
    private void SetSelectFormButtonPic(UIButton uiBtn, E_ToWho eToWho)
    {
        if (uiBtn == null)
        {
            return;
        }
        if (eToWho == E_ToWho.EnemySide)
        {
            uiBtn.normalSprite = "Btn_EnemySide";
        }
        else if (eToWho == E_ToWho.Player)
        {
            uiBtn.normalSprite = "Btn_PlayerSide";
        }
        else if (eToWho == E_ToWho.FollowNpc)
        {
            uiBtn.normalSprite = "Btn_FollowNpc";
        }
    }

    /// <summary>
    /// Moves the highlight frame over the clicked icon. x and z come from that icon, while y always
    /// comes from the skill preview sprite, which must be linked whenever bVisible is true.
    /// </summary>
    private void SetSelectForm_Spr_SelectFrame(UISprite uipic, bool bVisible)
    {
        if (this.m_SelectForm_Spr_SelectFrame && uipic)
        {
            this.SetObjVisible(m_SelectForm_Spr_SelectFrame.gameObject, bVisible);
            if (bVisible)
            {
                this.m_SelectForm_Spr_SelectFrame.transform.localPosition
                    = new Vector3(uipic.transform.localPosition.x,
                        m_SelectForm_Spr_UseSkillPic.transform.localPosition.y,
                        uipic.transform.localPosition.z);
            }
        }
    }

    /// <summary>
    /// Stages a kind and ID, with Attack forcing the ID to 0, and then picks a default target for
    /// the slot being edited. The kind and ID are written before the lookup, so a missing skill or
    /// item still changes the staged entry but skips the target step.
    /// </summary>
    public void SetTmpSkillInfo(E_IDKind eIDKind, UInt16 wID)
    {
        if (eIDKind == E_IDKind.Attack)
        {
            wID = 0;
        }
        this.m_TmpSkillInfo.EIDKind = eIDKind;
        this.m_TmpSkillInfo.ID = wID;
        COneSkillData cOneSkILL = new COneSkillData();
        COneItemData cOneItem = new COneItemData();
        E_TargetType eTargetKind = E_TargetType.Enemy;
        if (eIDKind == E_IDKind.SKill)
        {
            cOneSkILL = SkillData.FindOne(wID);
            if (cOneSkILL.ID == 0)
            {
                return;
            }
            eTargetKind = (E_TargetType)cOneSkILL.TargetKind;
        }
        else if (eIDKind == E_IDKind.Item)
        {
            cOneItem = ItemData.GetOneItem(wID);
            if (cOneItem.ID == 0)
            {
                return;
            }
        }
        else
        {
            return;
        }

        // Round slots default to EnemySide for enemy skills. Partner or Both skills move off
        // EnemySide to Player. Self skills target the caster, which is Player on the Player page
        // and FollowNpc on the Pet page. Partner-only skills target the other one. Items move off
        // EnemySide to Player.
        switch (this.mESetWhoSkill)
        {
            case E_SetWhoSkill.Round1:
            case E_SetWhoSkill.Round2:
            case E_SetWhoSkill.Round3:
                if (eIDKind == E_IDKind.SKill)
                {
                    switch (eTargetKind)
                    {
                        case E_TargetType.Enemy:
                            this.m_TmpSkillInfo.EToWho = E_ToWho.EnemySide;
                            break;
                        case E_TargetType.Partner:
                        case E_TargetType.Both:
                            if (this.m_TmpSkillInfo.EToWho == E_ToWho.EnemySide)
                            {
                                this.m_TmpSkillInfo.EToWho = E_ToWho.Player;
                            }
                            break;
                        case E_TargetType.Me:
                            this.m_TmpSkillInfo.EToWho = E_ToWho.Player;
                            if (mECurAdvSettingKind == E_AdvSettingKind.Pet)
                            {
                                this.m_TmpSkillInfo.EToWho = E_ToWho.FollowNpc;
                            }
                            break;
                        case E_TargetType.OnlyPartner:
                            this.m_TmpSkillInfo.EToWho = E_ToWho.FollowNpc;
                            if (mECurAdvSettingKind == E_AdvSettingKind.Pet)
                            {
                                this.m_TmpSkillInfo.EToWho = E_ToWho.Player;
                            }
                            break;
                    }
                }
                else if (eIDKind == E_IDKind.Item)
                {
                    if (this.m_TmpSkillInfo.EToWho == E_ToWho.EnemySide)
                    {
                        this.m_TmpSkillInfo.EToWho = E_ToWho.Player;
                    }
                }
                this.DoChooseToTarget(this.m_TmpSkillInfo.EToWho, this.m_Btn_UseTargetList_CurChoose, null);
                break;
            // Trigger slots adjust only partner-only skills, choosing the member that is not the
            // caster. For example, on the Pet page the target becomes Player.
            case E_SetWhoSkill.LessThanHP:
            case E_SetWhoSkill.LessThanSP:
            case E_SetWhoSkill.OnDie:
                if (eIDKind == E_IDKind.SKill)
                {
                    switch (eTargetKind)
                    {
                        case E_TargetType.OnlyPartner:
                            this.m_TmpSkillInfo.EToWho = E_ToWho.FollowNpc;
                            if (mECurAdvSettingKind == E_AdvSettingKind.Pet)
                            {
                                this.m_TmpSkillInfo.EToWho = E_ToWho.Player;
                            }
                            break;
                    }
                }
                break;
            // For items the target kind keeps its initial value of Enemy, so the target becomes
            // EnemySide. CheckCanSet rejects items for this slot before this point on the
            // select-form paths.
            case E_SetWhoSkill.LessThanHP_Enemy:
                switch (eTargetKind)
                {
                    case E_TargetType.Enemy:
                        this.m_TmpSkillInfo.EToWho = E_ToWho.EnemySide;
                        break;
                    case E_TargetType.Partner:
                    case E_TargetType.Both:
                        this.m_TmpSkillInfo.EToWho = E_ToWho.Player;
                        break;
                    case E_TargetType.Me:
                        this.m_TmpSkillInfo.EToWho = E_ToWho.Player;
                        if (mECurAdvSettingKind == E_AdvSettingKind.Pet)
                        {
                            this.m_TmpSkillInfo.EToWho = E_ToWho.FollowNpc;
                        }
                        break;
                    case E_TargetType.OnlyPartner:
                        this.m_TmpSkillInfo.EToWho = E_ToWho.FollowNpc;
                        if (mECurAdvSettingKind == E_AdvSettingKind.Pet)
                        {
                            this.m_TmpSkillInfo.EToWho = E_ToWho.Player;
                        }
                        break;
                }
                this.DoChooseToTarget(this.m_TmpSkillInfo.EToWho, this.m_Btn_UseTargetList_CurChoose, null);
                break;
        }
    }

    /// <summary>
    /// Entry point for a skill or item picked in another form. It validates, stages, draws the
    /// preview and confirms at once. It returns false when CheckCanSet rejects the choice, in which
    /// case nothing is staged.
    /// </summary>
    public bool SetSelectFormSkillPic(E_IDKind eIDKind, UInt16 wID)
    {
        bool bRet = false;
        if(!this.CheckCanSet(eIDKind, wID))
        {
            return bRet;
        }
        this.SetTmpSkillInfo(eIDKind, wID);
        if (this.m_TmpSkillInfo.EIDKind == E_IDKind.SKill)
        {
            this.SetSkillPic(this.m_SelectForm_Spr_UseSkillPic, this.m_TmpSkillInfo);
        }
        else if (this.m_TmpSkillInfo.EIDKind == E_IDKind.Item)
        {
            this.SetSkillPic(this.m_SelectForm_Spr_UseItemPic, this.m_TmpSkillInfo);
        }
        this.DoSelectForm_Confirm();
        bRet = true;
        return bRet;
    }
    
    /// <summary>
    /// Decides whether an ID may go into the slot in mESetWhoSkill. Attack, ID 0, a missing player
    /// or game manager, or an unknown skill or item are rejected without a notice. Any other
    /// rejection shows a notice.
    /// </summary>
    private bool CheckCanSet(E_IDKind eIDKind, UInt16 wID)
    {
        bool bRet = false;
        if (eIDKind == E_IDKind.Attack)
        {
            return bRet;
        }
        if (wID == 0)
        {
            return bRet;
        }
        if (GameManager == null)
        {
            return bRet;
        }
        if (GameManager.HumManage == null)
        {
            return bRet;
        }
        Cplayer cPlayer = InGamePlayer;
        if (cPlayer == null)
        {
            return bRet;
        }

        COneSkillData cOneSkILL = new COneSkillData();
        COneItemData cOneItem = new COneItemData();
        if (eIDKind == E_IDKind.SKill)
        {
            cOneSkILL = SkillData.FindOne(wID);
            if (cOneSkILL.ID == 0)
            {
                return bRet;
            }
        }
        else if (eIDKind == E_IDKind.Item)
        {
            cOneItem = ItemData.GetOneItem(wID);
            if (cOneItem.ID == 0)
            {
                return bRet;
            }
        }

        // The three fixed IDs used by the select form's direct buttons skip the ownership check.
        // Every other skill must be owned by the current page's kind.
        if (wID != 10001 && wID != 60021 && wID != 60041
            && eIDKind == E_IDKind.SKill && !cPlayer.CheckOwnSkill(mECurAdvSettingKind, wID, true))
        {
            return bRet;
        }

        switch (this.mESetWhoSkill)
        {
            case E_SetWhoSkill.Order1:
            case E_SetWhoSkill.Order2:
                if (eIDKind != E_IDKind.SKill)
                {
                    AC_shortMsgForm.showMsg("该功能无法设定此项目", 2f);
                    return bRet;
                }
                // Ordered slots take only enemy or both-target skills, plus ID 60021.
                if (cOneSkILL.TargetKind != (int)E_TargetType.Enemy
                    && cOneSkILL.TargetKind != (int)E_TargetType.Both
                    && cOneSkILL.ID != 60021)
                {
                    AC_shortMsgForm.showMsg("本栏位无法设定非攻击技能", 2f);
                    return bRet;
                }
                bRet = true;
                break;
            case E_SetWhoSkill.Round1:
            case E_SetWhoSkill.Round2:
            case E_SetWhoSkill.Round3:
                if (eIDKind == E_IDKind.SKill)
                {
                    bRet = (cOneSkILL.FightWay != (short)ConstValue_PayOffer.E_AttributePlug);
                }
                else if (eIDKind == E_IDKind.Item)
                {
                    // An item is rejected at once for the ChangeSpecificThing or CopyPet
                    // abilities. It is accepted for Vender or ChangeLookLook, or when either of
                    // its first two attributes is Hp or Sp with a value above 100. For example, an
                    // Hp item worth 150 passes and one worth 80 fails.
                    for (int iIdx = 0; iIdx < 2; iIdx++)
                    {
                        if (bRet)
                        {
                            break;
                        }
                        if (cOneItem.SpecialAbility == (int)E_SpecialAbility.ChangeSpecificThing)
                        {
                            break;    
                        }
                        if (cOneItem.SpecialAbility == (int)E_SpecialAbility.CopyPet)
                        {
                            break;    
                        }
                        if (cOneItem.SpecialAbility == (int)E_SpecialAbility.Vender 
                            || cOneItem.SpecialAbility == (int)E_SpecialAbility.ChangeLookLook)
                        {
                            bRet = true;    
                        }

                        if (cOneItem.Attribute[iIdx] == (int)E_AttrKind.Hp
                            || cOneItem.Attribute[iIdx] == (int)E_AttrKind.Sp)
                        {
                            if (cOneItem.Value[iIdx] > 100)
                            {
                                bRet = true;    
                            }
                        }
                    }
                }
                break;
            case E_SetWhoSkill.LessThanHP:
            case E_SetWhoSkill.LessThanSP:
                if (eIDKind == E_IDKind.SKill)
                {
                    bRet = (cOneSkILL.FightWay != (short)ConstValue_PayOffer.E_AttributePlug);
                }
                else if (eIDKind == E_IDKind.Item)
                {
                    for (int iIdx = 0; iIdx < 2; iIdx++)
                    {
                        if (bRet)
                        {
                            break;
                        }
                        if (cOneItem.SpecialAbility == (int)E_SpecialAbility.ChangeSpecificThing)
                        {
                            break;    
                        }
                        if (cOneItem.SpecialAbility == (int)E_SpecialAbility.CopyPet)
                        {
                            break;    
                        }
                        if (cOneItem.SpecialAbility == (int)E_SpecialAbility.Vender 
                            || cOneItem.SpecialAbility == (int)E_SpecialAbility.ChangeLookLook)
                        {
                            bRet = true;    
                        }

                        if (cOneItem.Attribute[iIdx] == (int)E_AttrKind.Hp
                            || cOneItem.Attribute[iIdx] == (int)E_AttrKind.Sp)
                        {
                            if (cOneItem.Value[iIdx] > 100)
                            {
                                bRet = true;    
                            }
                        }
                    }
                }
                break;
            // The enemy-HP slot accepts skills only, and rejects those whose FightWay is
            // E_AttributePlug.
            case E_SetWhoSkill.LessThanHP_Enemy:
                if (eIDKind != E_IDKind.SKill)
                {
                    AC_shortMsgForm.showMsg("该功能无法设定此项目", 2f);
                    return bRet;
                }
                bRet = (cOneSkILL.FightWay != (short)ConstValue_PayOffer.E_AttributePlug);
                break;
            // The on-death slot accepts skills with E_AttributePlug FightWay, ID 60021 or an enemy
            // target, and accepts items only with the ChangeSpecificThing ability.
            case E_SetWhoSkill.OnDie:
                if (eIDKind == E_IDKind.SKill)
                {
                    if (cOneSkILL.FightWay == (short)ConstValue_PayOffer.E_AttributePlug
                        || cOneSkILL.ID == 60021
                        || cOneSkILL.TargetKind == (int) E_TargetType.Enemy)
                    {
                        bRet = true;
                    }
                }
                else if (eIDKind == E_IDKind.Item)
                {
                    if (cOneItem.SpecialAbility != (int)E_SpecialAbility.ChangeSpecificThing)
                    {
                        AC_shortMsgForm.showMsg("该功能无法设定此项目", 2f);
                        return bRet;
                    }
                    bRet = true;
                }
                break;
        }

        // Cases that left bRet false without their own notice show the generic one here.
        if (!bRet)
        {
            AC_shortMsgForm.showMsg("该功能无法设定此项目", 2f);
            return bRet;    
        }
        
        return bRet;
    }

    /// <summary>
    /// Checks the three round entries and the enemy-HP entry in order, stopping at the first
    /// failure. It indexes IDList_Round[0] to [2] directly, so that array needs at least three
    /// entries.
    /// </summary>
    private bool CheckAllCanSetTarget()
    {
        bool bRet = false;
        for (int i = 0; i < 3; i++)
        {
            if (!this.CheckCanSetTarget(this.m_AdvSettingInfo.IDList_Round[i]))
            {
                return bRet;
            }
        }

        if (!this.CheckCanSetTarget(this.m_AdvSettingInfo.ID_LessThanHP_Enemy))
        {
            return bRet;
        }
        bRet = true;
        return bRet;
    }

    /// <summary>
    /// Checks whether an entry's target suits its skill or item. Entries with ID 0, skills not
    /// found in SkillData and Both-target skills always pass. For example, a self skill on the Pet
    /// page passes only with FollowNpc. Items fail only when aimed at EnemySide. A failure shows a
    /// notice.
    /// </summary>
    private bool CheckCanSetTarget(rAutoPlaySkillInfo autoPlaySkillInfo)
    {
        bool bRet = false;
        bool bIsError = false;

        COneSkillData cOneSkill = new COneSkillData();
        E_TargetType eTargetType = E_TargetType.Enemy;

        UInt16 wID = autoPlaySkillInfo.ID;
        E_IDKind eIDKind = autoPlaySkillInfo.EIDKind;
        E_ToWho eToWho = autoPlaySkillInfo.EToWho;

        if (wID > 0)
        {
            if (eIDKind == E_IDKind.SKill)
            {
                cOneSkill = SkillData.FindOne(wID);
                if (cOneSkill.ID > 0)
                {
                    eTargetType = (E_TargetType)cOneSkill.TargetKind;
                    switch (eTargetType)
                    {
                        case E_TargetType.Enemy:
                            if (eToWho != E_ToWho.EnemySide)
                            {
                                bIsError = true;
                            }
                            break;
                        case E_TargetType.Partner:
                            if (eToWho == E_ToWho.EnemySide)
                            {
                                bIsError = true;
                            }
                            break;
                        case E_TargetType.Me:
                            // Me
                            if ((mECurAdvSettingKind == E_AdvSettingKind.Player && eToWho != E_ToWho.Player)
                                || (mECurAdvSettingKind == E_AdvSettingKind.Pet && eToWho != E_ToWho.FollowNpc))
                            {
                                bIsError = true;
                            }
                            break;
                        case E_TargetType.OnlyPartner:
                            if ((mECurAdvSettingKind == E_AdvSettingKind.Player && eToWho != E_ToWho.FollowNpc)
                                || (mECurAdvSettingKind == E_AdvSettingKind.Pet && eToWho != E_ToWho.Player))
                            {
                                bIsError = true;
                            }
                            break;
                    }
                }
            }
            else if (eIDKind == E_IDKind.Item)
            {
                if (eToWho == E_ToWho.EnemySide)
                {
                    bIsError = true;    
                }
            }
            if (bIsError)
            {
                AC_shortMsgForm.showMsg("该技能不适用此目标选项", 2f);
                return bRet;    
            }
        }
        bRet = true;
        return bRet;
    }

    /// <summary>
    /// Checks the HP and then the SP side choices against their slot skills, stopping at the first
    /// failure.
    /// </summary>
    private bool CheckAllCanSetCompareKind()
    {
        bool bRet = false;
        if (!this.CheckCanSetCompareKind(this.m_AdvSettingInfo.ESideType_LessThanHP, this.m_AdvSettingInfo.ID_LessThanHP))
        {
            return bRet;
        }
        if (!this.CheckCanSetCompareKind(this.m_AdvSettingInfo.ESideType_LessThanSP, this.m_AdvSettingInfo.ID_LessThanSP))
        {
            return bRet;
        }
        bRet = true;
        return bRet;
    }

    /// <summary>
    /// Only partner-only skills restrict the side. The Player page cannot pick the Player side and
    /// the Pet page cannot pick FollowNpc, because those are the caster itself. Empty slots, items
    /// and other skills always pass.
    /// </summary>
    private bool CheckCanSetCompareKind(E_SideType eSideType, rAutoPlaySkillInfo autoPlaySkillInfo)
    {
        bool bRet = false;

        COneSkillData cOneSkill = new COneSkillData();
        E_TargetType eTargetType = E_TargetType.Enemy;

        UInt16 wID = autoPlaySkillInfo.ID;
        if (wID > 0 && autoPlaySkillInfo.EIDKind == E_IDKind.SKill)
        {
            cOneSkill = SkillData.FindOne(wID);
            if (cOneSkill.ID > 0)
            {
                eTargetType = (E_TargetType)cOneSkill.TargetKind;
                switch (eTargetType)
                {
                    case E_TargetType.OnlyPartner:
                        if ((mECurAdvSettingKind == E_AdvSettingKind.Player && eSideType == E_SideType.Player)
                            || (mECurAdvSettingKind == E_AdvSettingKind.Pet && eSideType == E_SideType.FollowNpc))
                        {
                            AC_shortMsgForm.showMsg("该技能不适用此目标选项", 2f);
                            return bRet;
                        }
                        break;
                }
            }
        }

        bRet = true;
        return bRet;
    }
    #endregion

    public bool GetVisible()
    {
        return Visible;
    }

    /// <summary>
    /// Repair-tool staging arrays indexed by slot 1 and 2, with index 0 left empty.
    /// DoUIModifyInfo_Base commits TmpRepairTools to AutoPlay.
    /// </summary>
    ushort[] TmpRepairTools = new ushort[3];
    UISprite[] m_RepairForm_Spr_UseItemPic = new UISprite[3];
    UILabel[] m_LabRepairToolQuantList = new UILabel[3];

    /// <summary>
    /// 設定維修道具 itemID
    /// <para>0 : 空    1 : 第一個    2 : 第二個</para>
    /// </summary>
    public void SetRepairToolID(int iRepairToolIdx, UInt16 wRepairToolID, bool isShowMsg = false)
    {
        // A non-zero ID must be a repair tool item. ID 0 is allowed and clears the slot. This
        // check runs before the slot range check.
        if (wRepairToolID > 0 && !ItemData.IsRepairTool(wRepairToolID))
        {
            return;
        }

        if (iRepairToolIdx <= 0 || iRepairToolIdx > 2)
        {
            return;
        }

        // A temporary item entry is built only so SetSkillPic can draw the tool's icon.
        rAutoPlaySkillInfo tAutoPlaySkillInfo = new rAutoPlaySkillInfo();
        tAutoPlaySkillInfo.ID = wRepairToolID;
        tAutoPlaySkillInfo.EIDKind = E_IDKind.Item;

        TmpRepairTools[iRepairToolIdx] = wRepairToolID;
        SetSkillPic(m_RepairForm_Spr_UseItemPic[iRepairToolIdx], tAutoPlaySkillInfo);

        SetRepairToolTotalQuant(iRepairToolIdx, isShowMsg);
    }

    /// <summary>
    /// Shows how many of the slot's staged tool the player holds, or 0 when the slot is empty.
    /// Slots outside 1 to 2 are ignored.
    /// </summary>
    private void SetRepairToolTotalQuant(int iRepairToolIdx, bool isShowMsg = false)
    {
        if (iRepairToolIdx <= 0 || iRepairToolIdx > 2)
        {
            return;
        }

        int iThingCount = 0;
        if (TmpRepairTools[iRepairToolIdx] > 0)
        {
            iThingCount = GameManager.ThingManage.GetAllQuant(TmpRepairTools[iRepairToolIdx], true, isShowMsg);
        }
        g_Func.SetLabelShow(m_LabRepairToolQuantList[iRepairToolIdx], iThingCount.ToString());
    }
}
