/*
 * Drives the battle skill-picking form. Appear records whose skills to show, and OnShowStateChange
 * compares that ID with the in-game player's ID to build either the player's list or an NPC's
 * list. Each list clones a hidden template slot for every skill that passes the checks, adds one
 * slot per distinct skill linked from equipped items, lays out the grid, and then fills three
 * fixed remembered-skill slots. A slot button either hands its skill to the fight UI, which closes
 * the form when it accepts, or shows a short message. ClearAll destroys the clones and zeroes the
 * source ID on every rebuild and on Disappear.
 */
using UnityEngine;
using Game.Logic;
using Game.Data;
using Game.Connect;
using Game.Type;
using Game.Utility;
using System.Collections.Generic;

public class CUI_BattleSkill : CBaseForm
{

    /// <summary>
    /// The managed form of UIHandle (made again once the old one is gone).
    /// </summary>
    public static CUI_BattleSkill instance { get { return UIHandle.BattleSkillForm; } }

    #region UIObject

    UIButton m_Btn_Close;
    UIButton m_Btn_X;
    UIButton m_Btn_UP;

    /// <summary>
    /// Step used by the Up and Down buttons: Up moves the scroll view by -20 on Y and Down by +20,
    /// and both then clamp it back inside its bounds.
    /// </summary>
    private const float C_OneMoveRange = 20f;

    UIButton m_Btn_Down;
    UIPanel m_Panel_Skills;
    UIScrollView m_Scroll_Skills;
    UIGrid m_Grid_Skill;

    /// <summary>
    /// Hidden once found. Every entry in the skill list is a clone of it, and both Show methods
    /// return without building anything while it is null.
    /// </summary>
    GameObject m_Template_SkillSlot; // SkillSlot

    GameObject m_Panel_MemSkills;
    /// <summary>
    /// Holds remembered-skill slots 1 to 3, found by name in LinkObj. Index 0 is never assigned.
    /// </summary>
    GameObject[] m_Panel_MemSLots;

    #endregion

    /// <summary>
    /// Holds the ID whose skills are listed, and 0 means none; ClearAll writes 0. A value equal to
    /// the in-game player's ID selects the player list. Any other positive value is cast to ushort
    /// and used as an NPC ID.
    /// </summary>
    int m_iShowSrcID;
    /// <summary>
    /// Set after each rebuild so the next Update while the form is visible resets the scroll view's
    /// position, then cleared.
    /// </summary>
    bool m_bNeedReposition = false;

    /// <summary>
    /// Holds only the clones made by CreatSkillSlot, which ClearAll destroys. The remembered slots
    /// are not in this list, so they are refilled in place rather than destroyed.
    /// </summary>
    List<GameObject> m_Slots = new List<GameObject>();

    public override string MyObjName
    {
        get
        {
            return "Form_BattleSkill";
        }
    }

    /// <summary>
    /// Looks up the child objects only when FShowObj is set.
    /// </summary>
    public override void OnCreateDo()
    {
        if (!FShowObj)
        {
            return;
        }

        LinkObj();
    }

    /// <summary>
    /// Rebuilds the list only when the form object exists and a source ID is set. With no in-game
    /// player it returns before building anything.
    /// </summary>
    public override void OnShowStateChange()
    {
        if (!m_oShow)
        {
            return;
        }

        if (m_iShowSrcID > 0)
        {
            Cplayer player = WL.GameManager.HumManage.GetInGamePlayer();

            if (player == null)
                return;

            // For example, if the player's ID is 5, Appear(5) shows the player's skills and
            // Appear(7) shows NPC 7's skills.
            if (m_iShowSrcID == player.ID)
            {
                ShowPlayerSkills();
            }
            else
            {
                ShowNPCSkill((ushort)m_iShowSrcID);
            }
        }
    }

    /// <summary>
    /// Destroys the cloned slots and zeroes the source ID before the base form hides.
    /// </summary>
    public override void Disappear()
    {
        ClearAll();
        base.Disappear();
    }

    /// <summary>
    /// Stores the ID first because OnShowStateChange reads it. The list is therefore built before
    /// base.Appear runs.
    /// </summary>
    public void Appear(int iSrcID)
    {
        m_iShowSrcID = iSrcID;

        OnShowStateChange();

        base.Appear();
    }

    void Update()
    {
        if (Visible)
        {
            if (m_bNeedReposition && m_Scroll_Skills != null)
            {
                m_Scroll_Skills.ResetPosition();
                m_bNeedReposition = false;
            }
        }
    }

    /// <summary>
    /// Finds each child by name under m_oShow and leaves its field null when the child is missing.
    /// Callers check these fields for null before use.
    /// </summary>
    void LinkObj()
    {
        var tempTrans = m_oShow.transform.Find("Btn_UP");

        if (tempTrans != null)
        {
            m_Btn_UP = tempTrans.gameObject.GetComponent<UIButton>();
            m_Btn_UP.onClick.Add(new EventDelegate(OnClickButtonUp));
        }

        tempTrans = m_oShow.transform.Find("Btn_Down");

        if (tempTrans != null)
        {
            m_Btn_Down = tempTrans.gameObject.GetComponent<UIButton>();
            m_Btn_Down.onClick.Add(new EventDelegate(OnClickButtonDown));
        }

        tempTrans = m_oShow.transform.Find("Btn_X");

        if (tempTrans != null)
        {
            m_Btn_X = tempTrans.gameObject.GetComponent<UIButton>();
            m_Btn_X.onClick.Add(new EventDelegate(CloseUI));
        }

        tempTrans = m_oShow.transform.Find("Btn_Close");

        if (tempTrans != null)
        {
            m_Btn_Close = tempTrans.gameObject.GetComponent<UIButton>();
            m_Btn_Close.onClick.Add(new EventDelegate(CloseUI));
        }

        // The template is reached only through Panel_Skills, its UIPanel and Grid_Skill. A
        // non-null template therefore also means m_Grid_Skill is set, which the Show methods rely
        // on when they call Reposition without a check.
        tempTrans = m_oShow.transform.Find("Panel_Skills");

        if (tempTrans != null)
        {
            m_Scroll_Skills = tempTrans.gameObject.GetComponent<UIScrollView>();

            m_Panel_Skills = tempTrans.gameObject.GetComponent<UIPanel>();

            if (m_Panel_Skills != null)
            {
                tempTrans = m_Panel_Skills.transform.Find("Grid_Skill");

                if (tempTrans != null)
                {
                    m_Grid_Skill = tempTrans.gameObject.GetComponent<UIGrid>();

                    if (m_Grid_Skill != null)
                    {
                        tempTrans = m_Grid_Skill.transform.Find("Panel_SkillSlot");

                        if (tempTrans != null)
                        {
                            m_Template_SkillSlot = tempTrans.gameObject;
                            g_Func.SetGOActive(m_Template_SkillSlot, false);
                        }
                    }
                }
            }
        }

        tempTrans = m_oShow.transform.Find("Panel_MemSkills");

        if (tempTrans != null)
        {
            m_Panel_MemSkills = tempTrans.gameObject;
            // Size 4 lets the slots be indexed 1 to 3, the same numbers passed to GetMemSkill and
            // GetFNPCMemSkill.
            m_Panel_MemSLots = new GameObject[4];

            for (int i = 1; i <= 3; ++i)
            {
                tempTrans = m_Panel_MemSkills.transform.Find("Panel_SkillSlot" + i);

                if (tempTrans != null)
                {
                    m_Panel_MemSLots[i] = tempTrans.gameObject;
                    // Stays hidden until a Sync method fills and shows it.
                    g_Func.SetGOActive(m_Panel_MemSLots[i], false);
                }
            }
        }
    }

    /// <summary>
    /// Unity's bool conversion is false for destroyed objects, so slots that are already gone are
    /// skipped.
    /// </summary>
    void ClearAll()
    {
        for (int i = 0; i < m_Slots.Count; ++i)
        {
            if (m_Slots[i])
            {
                g_Func.DestroyAndGC(m_Slots[i]);
            }
        }

        m_Slots.Clear();
        m_iShowSrcID = 0;
    }

    void OnClickButtonUp()
    {
        if (m_Scroll_Skills == null)
        {
            return;
        }

        m_Scroll_Skills.MoveRelative(new Vector3(0f, -C_OneMoveRange, 0f));
        m_Scroll_Skills.RestrictWithinBounds(true);
    }

    void OnClickButtonDown()
    {
        if (m_Scroll_Skills == null)
        {
            return;
        }

        m_Scroll_Skills.MoveRelative(new Vector3(0f, C_OneMoveRange, 0f));
        m_Scroll_Skills.RestrictWithinBounds(true);
    }

    /// <summary>
    /// Builds the player's list in three passes: learned skills in SkillIDList order, then one slot
    /// per distinct SkillLink of the items in the places named by EquipSkillIDList, then the
    /// remembered slots.
    /// </summary>
    void ShowPlayerSkills()
    {
        if (m_Template_SkillSlot == null)
        {
            return;
        }

        // ClearAll also zeroes m_iShowSrcID. Once a list is built, a later OnShowStateChange
        // builds nothing until Appear sets an ID again.
        ClearAll();

        g_Func.SetGOActive(base.gameObject, true);


        for (int i = 0; i < WL.InGamePlayer.SkillIDList.Count; ++i)
        {
            ushort skillID = WL.InGamePlayer.SkillIDList[i];

            // Skill ID 15003 is replaced by the role's first skill, looked up by sex and head
            // style, before its slot is made.
            if (skillID == 15003)
            {
                skillID = (ushort)DataMgrs.SkillData.FindRoleFirstSkill(WL.InGamePlayer.Sex, WL.InGamePlayer.HeadStyle);
            }
            CreatSkillSlot(skillID, 0);

        }

        // Records link IDs already added, so two items that link the same skill produce one slot.
        // For example, two items with SkillLink 300 give a single slot.
        List<ushort> skillLink = new List<ushort>();
        for (int i = 0; i < WL.InGamePlayer.EquipSkillIDList.Count; ++i)
        {
            // A place that is null or holds item ID 0 adds nothing, and neither does an item whose
            // SkillLink is 0.
            if (WL.InGamePlayer.Equip[WL.InGamePlayer.EquipSkillIDList[i]] == null)
                continue;
            if (WL.InGamePlayer.Equip[WL.InGamePlayer.EquipSkillIDList[i]].ID == 0)
                continue;
            COneItemData itemData = DataMgrs.ItemData.GetOneItem(WL.InGamePlayer.Equip[WL.InGamePlayer.EquipSkillIDList[i]].ID);
            if (itemData.SkillLink == 0)
                continue;
            bool found = false;
            for (int j = 0; j < skillLink.Count; ++j)
            {
                if (skillLink[j] == itemData.SkillLink)
                {
                    found = true;
                    break;
                }
            }

            if (!found)
            {
                skillLink.Add(itemData.SkillLink);
                CreatSkillSlot(itemData.SkillLink, 0);
            }
        }

        // Reposition lays out the new clones now. The scroll view reset waits for Update.
        m_Grid_Skill.Reposition();
        m_bNeedReposition = true;
        SyncPlayerCommonSkill();
    }

    /// <summary>
    /// Runs the same three passes for an NPC: the skills in its NPC record, then skills linked from
    /// the equipment of WL.InGamePlayer.GoFightNpc (not looked up by wNPCID), then the NPC's
    /// remembered slots.
    /// </summary>
    void ShowNPCSkill(ushort wNPCID)
    {
        if (m_Template_SkillSlot == null)
        {
            return;
        }

        ClearAll();

        COneNpcData npcRec = DataMgrs.NpcData.FindOne(wNPCID);

        g_Func.SetGOActive(base.gameObject, true);
        // Each NPC skill goes through CreatSkillSlot with a non-zero NPC ID, which skips the
        // player's level check.
        for (int i = 0; i < npcRec.Skill.Length; ++i)
        {
            ushort skillID = npcRec.Skill[i];
            CreatSkillSlot(skillID, wNPCID);
        }

        if (WL.InGamePlayer.GoFightNpc != null)
        {
            List<ushort> skillLink = new List<ushort>();
            for (int i = 0; i < WL.InGamePlayer.GoFightNpc.EquipSkillIDList.Count; ++i)
            {
                if (WL.InGamePlayer.GoFightNpc.Equips[WL.InGamePlayer.GoFightNpc.EquipSkillIDList[i]] == null)
                    continue;
                if (WL.InGamePlayer.GoFightNpc.Equips[WL.InGamePlayer.GoFightNpc.EquipSkillIDList[i]].ID == 0)
                    continue;
                COneItemData item = DataMgrs.ItemData.GetOneItem(WL.InGamePlayer.GoFightNpc.Equips[WL.InGamePlayer.GoFightNpc.EquipSkillIDList[i]].ID);
                if (item.SkillLink == 0)
                    continue;
                bool found = false;
                for (int j = 0; j < skillLink.Count; ++j)
                {
                    if (skillLink[j] == item.SkillLink)
                    {
                        found = true;
                        break;
                    }
                }
                if (!found)
                {
                    skillLink.Add(item.SkillLink);
                    CreatSkillSlot(item.SkillLink, wNPCID);
                }
            }
        }

        m_Grid_Skill.Reposition();
        m_bNeedReposition = true;
        SyncFNPCCommonSkill(wNPCID);
    }

    /// <summary>
    /// Adds a clone only when the skill record exists (ID not 0), is not a summon, counts as
    /// usable, and the reference weapon's Kind is at most WP_Double or equals WP_Empty. For the
    /// player (wNPCID 0), a skill is usable when its level is above 0, when HaveExtraSkill is true,
    /// or when its ID is in the list below. NPC skills are always usable.
    /// </summary>
    void CreatSkillSlot(ushort wSkillID, ushort wNPCID)
    {
        COneSkillData skillData = DataMgrs.SkillData.FindOne(wSkillID);
        bool bIsColor = false;
        if (skillData.ID == 0)
            return;
        if (skillData.FightWay == (short)E_FightWay.FW_Summon)
            return;
        if (wNPCID == 0)
        {

            // The player's Skill array is indexed by the skill record's Key, not by the skill ID.
            if (WL.InGamePlayer.Skill[DataMgrs.SkillData.FindOne(wSkillID).Key].Lv <= 0)
            {                
                if (WL.InGamePlayer.HaveExtraSkill(wSkillID))
                {
                    bIsColor = true;
                }
                else
                {
                    // IDs in this list get a slot even with no learned level.
                    switch (wSkillID)
                    {
                        case 12049:
                        case 12051:
                        case 12053:
                        case 11075:
                        case 11076:
                        case 11077:
                        case 11078:
                        case 15038:
                        case 15039:
                        case 15040:
                        case 15041:
                        case 11182:
                        case 11183:
                        case 12036:
                        case 15003:
                        case 15060://乱風 不開啟技能點 但是一進職業就能使用
                            bIsColor = true;
                            break;
                    }
                }
            }
            else
            {
                bIsColor = true;
            }
        }
        else
        {
            bIsColor = true;
        }

        // Uses the player's weapon when wNPCID is 0 and GoFightNpc's weapon otherwise. With no
        // GoFightNpc the ID stays 0, and item 0 is looked up.
        ushort ewID = 0;
        if (wNPCID == 0)
        {
            ewID = WL.InGamePlayer.Equip[(byte)E_Place.weapon].ID;            
        }
        else if (WL.InGamePlayer.GoFightNpc != null) {
            ewID = WL.InGamePlayer.GoFightNpc.Equips[(byte)E_Place.weapon].ID;            
        }
        COneItemData pEquip = DataMgrs.ItemData.GetOneItem(ewID);
        if (bIsColor)
        {
            // Here bIsColor only decides whether a slot exists. The created slot's colour and
            // click action come from CheckSpecSkill for the weapon kind and skill.
            if (pEquip.Kind <= (byte)E_WeaponKind.WP_Double || pEquip.Kind == (byte)E_WeaponKind.WP_Empty)
            {
                GameObject skillSlotObj = (GameObject)GameObject.Instantiate(m_Template_SkillSlot);
                // Parents the clone under the template's parent, which is the grid, and copies the
                // template's scale.
                skillSlotObj.transform.parent = m_Template_SkillSlot.transform.parent;
                skillSlotObj.transform.localScale = m_Template_SkillSlot.transform.localScale;
                bool bEquipTorF = true;
                // When CheckNewSkill maps the skill to 15003, the result of CheckInitialEquip
                // picks the grey slot's message: true gives ShowNoUseSkill and false gives
                // ShowCantUseSkill.
                ushort newSkillID = gGameRuleFunc.CheckNewSkill(wSkillID);
                if (newSkillID == 15003)
                {
                    bEquipTorF = gGameRuleFunc.CheckInitialEquip();
                }
                SetSkillSlot(skillSlotObj, skillData, gGameRuleFunc.CheckSpecSkill((E_WeaponKind)pEquip.Kind, wSkillID), bEquipTorF);

                m_Slots.Add(skillSlotObj);
            }
        }

    }

    /// <summary>
    /// Fills an existing slot object: it activates it, sets the icon, name and SP labels, and
    /// replaces its click handling. A true bIsColor gives the coloured icon and the select action.
    /// Otherwise the slot gets the grey icon and a message chosen by bEquipTorF.
    /// </summary>
    void SetSkillSlot(GameObject SkillSlotObj, COneSkillData skillData, bool bIsColor, bool bEquipTorF = true)
    {
        if (SkillSlotObj == null)
        {
            return;
        }
        g_Func.SetGOActive(SkillSlotObj, true);
        // For example, skill ID 120 gives the object name "Skill120".
        SkillSlotObj.name = "Skill" + skillData.ID;
        UISprite SkillIcon = g_Func.GetChildComponent<UISprite>(SkillSlotObj, "Icon_Skill");
        
        if (SkillIcon.atlas == null)
        {
            // Assigns the skill atlas only when the icon has none.
            SkillIcon.atlas = WL.GameManager.AtlasManager.GetAtlas_Skills();
        }
        
        if (SkillIcon != null)
        {
            if (bIsColor)
            {
                // For example, GId 42 gives "icon_sk42s" when coloured and "icon_sk42s_g"
                // otherwise.
                SkillIcon.spriteName = "icon_sk" + skillData.GId + "s";
            }
            else
            {
                SkillIcon.spriteName = "icon_sk" + skillData.GId + "s_g";
            }
        }

        UILabel labelSkillName = g_Func.GetChildComponent<UILabel>(SkillSlotObj, "Label_SkillName");
        if (labelSkillName != null)
        {
            labelSkillName.text = skillData.Name.ToString();
        }

        UILabel labelSP = g_Func.GetChildComponent<UILabel>(SkillSlotObj, "Label_SP");
        if (labelSP != null)
        {
            // Formats the integer cost with {0:D}, so ReduceSP 15 shows "15SP".
            labelSP.text = string.Format("{0:D}SP", skillData.ReduceSP);
        }

        // The remembered slots are refilled on every sync and keep their UIButton. Clearing the
        // old handlers stops them from also firing a previous skill's action.
        UIButton buttonSkill = SkillSlotObj.GetComponent<UIButton>();

        if (buttonSkill == null)
        {
            buttonSkill = SkillSlotObj.AddComponent<UIButton>();
        }
        else
        {
            buttonSkill.onClick.Clear();
        }
        if (bIsColor)
        {
            // The delegate captures skillData, so a click sends that record's ID.
            EventDelegate.Set(buttonSkill.onClick, delegate ()
            {
                {
                    OnClickSkill(skillData.ID);
                }
            });
        }
        else
        {
            if (bEquipTorF)
            {
                buttonSkill.onClick.Add(new EventDelegate(ShowNoUseSkill));
            }
            else
            {
                buttonSkill.onClick.Add(new EventDelegate(ShowCantUseSkill));
            }
        }

                  
    }

    /// <summary>
    /// Hands the skill to the fight UI. The form closes only when SetCurrentFightChoose returns
    /// true and otherwise stays open.
    /// </summary>
    void OnClickSkill(ushort wSkillID)
    {
        if (CFightUI.Instance.SetCurrentFightChoose(wSkillID))
        {
            Disappear();
        }
    }
       
    /// <summary>
    /// Fills remembered slots 1 to 3 from FightManage.GetMemSkill. A slot whose skill ID is 0 is
    /// hidden, and every other slot is filled and shown. Unlike the main list, no weapon-kind
    /// filter removes a slot here; the weapon affects only colour and message.
    /// </summary>
    void SyncPlayerCommonSkill()
    {
        if (WL.GameManager == null)
        {
            return;
        }

        if (WL.GameManager.FightManage == null)
        {
            return;
        }

        if (m_Panel_MemSkills == null)
        {
            return;
        }

        g_Func.SetGOActive(m_Panel_MemSkills, true);

        ushort ewID = WL.InGamePlayer.Equip[(byte)E_Place.weapon].ID;
        COneItemData pEquip = DataMgrs.ItemData.GetOneItem(ewID);
        
        // Declared outside the loop, so once one slot sets it to true it stays true for the later
        // slots too.
        bool bEquipTorF = false;
        for (int i = 1; i <= 3; ++i)
        {
            ushort wSkillID = WL.GameManager.FightManage.GetMemSkill(i);
            
            if (wSkillID == 0)
            {
                g_Func.SetGOActive(m_Panel_MemSLots[i], false);
            }
            else
            {
                ushort newSkillID = gGameRuleFunc.CheckNewSkill(wSkillID);
                if (newSkillID == 15003)
                { 
                    bEquipTorF = true;
                }
                // Replaces 15003 with the role's first skill, as in ShowPlayerSkills, and sets
                // bEquipTorF.
                if (wSkillID == 15003)
                {
                    wSkillID = (ushort)DataMgrs.SkillData.FindRoleFirstSkill(WL.InGamePlayer.Sex, WL.InGamePlayer.HeadStyle);
                    bEquipTorF = true;
                }
                COneSkillData skillData = DataMgrs.SkillData.FindOne(wSkillID);

                // Handles skills the player has neither learned nor holds as an extra skill.
                if (WL.InGamePlayer.Skill[DataMgrs.SkillData.FindOne(wSkillID).Key].Lv <= 0 && !WL.InGamePlayer.HaveExtraSkill(wSkillID))
                {
                    
                    bool bSpecEquipTorF = false;
                    bool bIsColor = false;
                    bIsColor = gGameRuleFunc.CheckSpecSkill((E_WeaponKind)pEquip.Kind, wSkillID);
                    if (WL.InGamePlayer.HaveExtraSkill(wSkillID))
                    {                        
                        bSpecEquipTorF = true;
                    }
                    else
                    {
                        switch (wSkillID)
                        {
                            case 12049:
                            case 12051:
                            case 12053:
                            case 11075:
                            case 11076:
                            case 11077:
                            case 11078:
                            case 15038:
                            case 15039:
                            case 15040:
                            case 15041:
                            case 11182:
                            case 11183:
                            case 12036:
                            case 15003:
                            case 15060://乱風 不開啟技能點 但是一進職業就能使用
                                bSpecEquipTorF = true;
                                break;
                        }
                    }
                    // When CheckSpecSkill is true, the slot is coloured only if its ID is in the
                    // list above; otherwise it is grey and shows ShowCantUseSkill. When
                    // CheckSpecSkill is false, the slot is grey, and its message follows
                    // CheckInitialEquip if bEquipTorF is set and is ShowNoUseSkill if not.
                    if (bIsColor)
                    {
                        if (bSpecEquipTorF)
                        {
                            SetSkillSlot(m_Panel_MemSLots[i], skillData, bSpecEquipTorF, true);
                        }
                        else
                        {
                            SetSkillSlot(m_Panel_MemSLots[i], skillData, bSpecEquipTorF, false);
                        }
                    }
                    else
                    {
                        if (bEquipTorF)
                        {
                            SetSkillSlot(m_Panel_MemSLots[i], skillData, bIsColor, gGameRuleFunc.CheckInitialEquip());
                        }
                        else
                        {
                            SetSkillSlot(m_Panel_MemSLots[i], skillData, bIsColor, true);
                        }
                    }
                }
                else
                {
                    // For learned or extra skills, colour follows CheckSpecSkill for the weapon
                    // kind. A grey slot shows ShowNoUseSkill through the default bEquipTorF.
                    SetSkillSlot(m_Panel_MemSLots[i], skillData, gGameRuleFunc.CheckSpecSkill((E_WeaponKind)pEquip.Kind, wSkillID));
                }
                g_Func.SetGOActive(m_Panel_MemSLots[i], true);
            }
        }
    }

    /// <summary>
    /// NPC version of the sync: the slots come from GetFNPCMemSkill for the given NPC and are
    /// always coloured and clickable, with no level or weapon check.
    /// </summary>
    void SyncFNPCCommonSkill(ushort wNPCID)
    {
        if (WL.GameManager == null)
        {
            return;
        }

        if (WL.GameManager.FightManage == null)
        {
            return;
        }

        if (m_Panel_MemSkills == null)
        {
            return;
        }

        g_Func.SetGOActive(m_Panel_MemSkills, true);

        for (int i = 1; i <= 3; ++i)
        {
            ushort wSkillID = WL.GameManager.FightManage.GetFNPCMemSkill(wNPCID, i);

            if (wSkillID == 0)
            {
                g_Func.SetGOActive(m_Panel_MemSLots[i], false);
            }
            else
            {
                COneSkillData skillData = DataMgrs.SkillData.FindOne(wSkillID);

                SetSkillSlot(m_Panel_MemSLots[i], skillData, true);
                g_Func.SetGOActive(m_Panel_MemSLots[i], true);
            }
        }
    }

    /// <summary>
    /// Hides the whole remembered-skill panel. Either Sync method shows it again.
    /// </summary>
    void HideCommonSkill()
    {
        if (m_Panel_MemSkills == null)
        {
            return;
        }

        g_Func.SetGOActive(m_Panel_MemSkills, false);
    }

    /// <summary>
    /// Shown when a grey slot was set up with bEquipTorF true.
    /// </summary>
    void ShowNoUseSkill()
    {
        UIHandle.AC_shortMsgForm.showMsg("所持武器不适用此技能", 1.2f);
    }
    /// <summary>
    /// Shown when a grey slot was set up with bEquipTorF false.
    /// </summary>
    void ShowCantUseSkill()
    {
        UIHandle.AC_shortMsgForm.showMsg("无法使用该技能", 1.2f);
    }
    /// <summary>
    /// Both close buttons call this. It sets the fight UI back to showing only its choose panel
    /// before the form disappears.
    /// </summary>
    void CloseUI()
    {
        CFightUI.Instance.OnlyShowChoosePanel();
        Disappear();
    }
    
}
