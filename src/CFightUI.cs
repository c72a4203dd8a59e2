/*
 * Runs the battle screen. It keeps a 4 by 4 grid of fight units, steps the local player's fighters
 * one at a time through a choose panel, checks the chosen action and target, and sends each order
 * through WL.GameManager.FightManage. Columns 1 and 2 form one side and columns 3 and 4 the other;
 * positions passed between methods are 1-based, while m_FightPool is indexed from 0. The usual
 * cycle is: ShowChoosePanel picks the next fighter, a button handler records the action,
 * ShowTargetArrow marks valid targets, and SetTarget sends the order and calls ShowChoosePanel
 * again. With auto fight on, AutoSetSkill runs a fixed list of rule handlers, each ending in
 * SetTarget, so one call can carry on through every remaining fighter.
 */
using System;
using Game.Type;
using Game.Utility;
using Game.Type.Role;
using Game.Data;
using Game.Logic;
using static Game.Logic.UIHandle;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The grid, the current chooser, the long-press cell and the camera flags below are shared by
/// every method, and the choose flow moves through them in the order the overview gives.
/// </summary>
public class CFightUI : MonoBehaviour
{
    /// <summary>
    /// Sixteen, the cell count of the grid of C_MaxColm columns by C_MaxRow rows.
    /// </summary>
    private const int C_MaxFightHum = 16;
    private const int C_MaxColm = 4;
    private const int C_MaxRow = 4;
    /// <summary>
    /// Largest distance the camera moves in one MoveCameraToTarget call; ReturningCamera moves at
    /// twice this, 12 units per frame.
    /// </summary>
    private const float C_CameraSpeed = 6f;

    /// <summary>
    /// Height added to the chosen fighter's StartPos when ShowChoosePanel places the panel, so the
    /// panel sits 25 units above that fighter.
    /// </summary>
    private const float C_FightChooseUpShift = 25f;
    private const string C_NPCPrefabName = "FightNPC";
    /// <summary>
    /// Set in Awake, so it always refers to the most recently woken CFightUI.
    /// </summary>
    public static CFightUI Instance;
    private GameObject m_FightCamera;
    public GameObject FightCamera
    {
        get { return m_FightCamera; }
        private set { m_FightCamera = value; }
    }
    /// <summary>
    /// Camera local position captured in LinkObj. ReturningCamera eases back to it, and
    /// MoveCameraToTarget keeps its y and uses its z as the base for the push.
    /// </summary>
    private Vector3 m_OriCameraPos;
    /// <summary>
    /// True while ReturningCamera should keep stepping toward m_OriCameraPos. ResetCameraPos sets
    /// it; it is cleared when the camera arrives or when MoveCameraToTarget takes over.
    /// </summary>
    private bool m_bIsReturnCamera = false;
    private bool m_bIsPushCamera = false;
    /// <summary>
    /// When true, MoveCameraToTarget aims 40 units further along z than the original camera
    /// position.
    /// </summary>
    public bool IsPushCamera 
    {
        get { return m_bIsPushCamera; }
        set { m_bIsPushCamera = value; }
    }
    public CFightStatusUI FightStausUI;
    private bool m_bIsAutoFight = false;
    /// <summary>
    /// A new value runs SetAutoFight, which toggles the cancel button and calls AutoSetSkill at
    /// once. Assigning the value it already has does nothing, so pressing the auto button while
    /// auto fight is already on does not run the automatic choice again.
    /// </summary>
    public bool IsAutoFight
    {
        get { return m_bIsAutoFight; }
        set
        {
            if( m_bIsAutoFight != value )
            {
                m_bIsAutoFight = value;
                SetAutoFight();
            }
        }
    }
    private GameObject m_RolePanel;
    /// <summary>
    /// Hidden template object handed to every CFightUnit.CreateNew call in SetNPC.
    /// </summary>
    private GameObject m_DefaultUnit;
    /// <summary>
    /// Countdown label. Its active state doubles as the sign that the choosing phase is open, and
    /// HideAllOtherUI acts only while it is active.
    /// </summary>
    private UILabel m_LabelCountDown;
    // ChoosePanel
    private GameObject m_ChoosePanel;
    /// <summary>
    /// Choose panel buttons wired in LinkObj. m_Btn_Choose repeats the fighter's last action and
    /// copies its normalSprite from the button matching that action.
    /// </summary>
    private UIButton m_Btn_Attack, m_Btn_Skill, m_Btn_Guard, m_Btn_Grab, m_Btn_Escape, m_Btn_Auto, m_Btn_Item, m_Btn_Choose;
    /// <summary>
    /// Shown only in the five war types that OnClickItem refuses; set in LinkObj and again in
    /// RefreshForbit.
    /// </summary>
    private UISprite m_Forbid_Item;
    private UIButton m_Btn_CancelAutoFight;
    private UIButton m_Btn_ExitGuest;

    /// <summary>
    /// Skill name panel. It is visible while target arrows are up, and HoverFightUnit uses that
    /// visibility to tell that targeting is under way.
    /// </summary>
    private GameObject m_Panel_SkillInfo;
    private UILabel m_Label_SkillName;
    private UIButton m_Btn_CancelSkill;
    /// <summary>
    /// Pending long-press target armed by HoverFightUnit. Update hands it to SetTarget on
    /// mouse-button-up or when the countdown ends, and HideAllYellowArrow disarms it.
    /// </summary>
    private bool m_bIsLongPress;
    private byte m_byLongPressCol;
    private byte m_byLongPressRow;
    /// <summary>
    /// Battle grid indexed [col - 1, row - 1]. Indices 0-1 are columns 1-2, one side; indices 2-3
    /// are columns 3-4, the other side. An empty cell holds null.
    /// </summary>
    private CFightUnit[,] m_FightPool = new CFightUnit[4, 4];
    /// <summary>
    /// The local player's own unit, assigned in SetNPC. GetNextChooseFighter reads it without a
    /// null test, so it must be set before ShowChoosePanel runs; the auto-play rules take the
    /// player's side from it.
    /// </summary>
    private CFightUnit m_PlayerFighter;
    /// <summary>
    /// Fighter whose action is being chosen now; null once none of the local player's fighters can
    /// still choose. Most handlers act only on this unit.
    /// </summary>
    private CFightUnit m_CurrentChooseFighter;
    public CFightUnit CurrentChooseFighter
    {
        get { return m_CurrentChooseFighter; }
    }
    /// <summary>
    /// Unit taken off the grid by ClearOneFighter without being destroyed, kept so ClearFleeFighter
    /// can dispose of it later.
    /// </summary>
    private CFightUnit m_FleeFighter;
    public CFightUnit FleeFighter
    {
        get { return m_FleeFighter; }
    }

    /// <summary>
    /// True only while the local player's own unit is the one choosing; ChangeMember requires this.
    /// </summary>
    public bool IsSettingPlayerAtk { get { return m_CurrentChooseFighter != null && (m_PlayerFighter == m_CurrentChooseFighter); } }
    /// <summary>
    /// Side of the local player's unit, or None until SetNPC has registered that unit.
    /// </summary>
    public E_FightPartyKind PlayerPartyKind
    {
        get
        {
            if(m_PlayerFighter == null)
            {
                return E_FightPartyKind.None;
            }
            return m_PlayerFighter.FightPartyKind;
        }
    }

    // Use this for initialization
    void Awake()
    { 
        // Instance is set first, and LinkObj then resolves every child object and button handler
        // before Start needs them.
        Instance = this;
        LinkObj();
    }
    void Start()
    {
        // Runs before ShowChoosePanel, which reads m_PlayerFighter. Only SetNPC assigns that
        // field, so the player's unit has to be registered by this point.
        WL.GameManager.FightManage.SetFightNPC();
        // LinkObj leaves the panel hidden, so on a normal start this opens it for the first
        // fighter.
        if (!m_ChoosePanel.activeSelf)
        {
            ShowChoosePanel();
        }
    }
    void Update()
    {
        // Without a countdown label the whole countdown branch is skipped, including the
        // long-press hand-off at expiry and HideAllOtherUI.
        if (m_LabelCountDown != null)
        {
            if (WL.GameManager.FightManage.CountDownTime > 0)
            {
                if (WL.InGamePlayer != null)
                {
                    // For guests the label is never switched on, although its text keeps updating.
                    if (WL.InGamePlayer.War_Style != E_WarType.War_Guest)
                    {
                        if (!m_LabelCountDown.gameObject.activeSelf)
                        {
                            g_Func.SetGOActive(m_LabelCountDown.gameObject, true);
                        }
                    }
                }
                // Two-digit format, so 7 is shown as 07.
                m_LabelCountDown.text = WL.GameManager.FightManage.CountDownTime.ToString("00");
            }
            else
            {
                // When time runs out, any pending long-press target is handed to SetTarget and
                // disarmed before the rest of the UI is hidden.
                if (m_bIsLongPress)
                {
                    SetTarget(m_byLongPressCol, m_byLongPressRow);
                    m_bIsLongPress = false;
                }
                // Called every frame once time is up. HideAllOtherUI acts only while the label is
                // still active, so the hiding takes effect once.
                HideAllOtherUI();
            }
        }
        // Units are created with ScriptableObject.CreateInstance, and Unity calls Update only on
        // MonoBehaviours, so this loop is what advances each occupied cell every frame.
        for (int row = 0; row < 4; row++)
        {
            for (int colm = 0; colm < 4; colm++)
            {
                if (m_FightPool[row, colm] != null)
                {
                    m_FightPool[row, colm].Update();
                }
            }
        }
        // Steps the camera home only while a return is in progress.
        ReturningCamera();
        if(m_bIsLongPress)
        {
            // Releasing the primary mouse button confirms the unit HoverFightUnit armed as the
            // target.
            if( Input.GetMouseButtonUp(0) )
            {
                SetTarget(m_byLongPressCol, m_byLongPressRow);
                m_bIsLongPress = false;
            }
        }
    }
    /// <summary>
    /// Resolves every UI object once and wires the button handlers. Each lookup is guarded, so a
    /// missing child leaves its field null. The choose panel and its buttons sit under
    /// FightStatusUI in the form root, not under this object.
    /// </summary>
    private void LinkObj()
    {
        // Camera is found by name anywhere in the scene; its starting local position becomes the
        // home position.
        FightCamera = GameObject.Find("FightCamera");
        if (FightCamera != null)
        {
            m_OriCameraPos = FightCamera.transform.localPosition;
        }
        // The cancel-auto button starts hidden; SetAutoFight shows it while auto fight is on.
        Transform trans = WL.FormRoot.transform.FindChild("FightStatusUI/Btn_CancelAuto");
        if( trans != null)
        {
            m_Btn_CancelAutoFight = trans.gameObject.GetComponent<UIButton>();
            m_Btn_CancelAutoFight.onClick.Add(new EventDelegate(CancelAutoFight));
            g_Func.SetGOActive(m_Btn_CancelAutoFight.gameObject, false);
        }
        trans = WL.FormRoot.transform.FindChild("FightStatusUI/Btn_ExitGuest");
        if (trans != null)
        {
            m_Btn_ExitGuest = trans.gameObject.GetComponent<UIButton>();
            m_Btn_ExitGuest.onClick.Add(new EventDelegate(ExitGuest));
            // The exit-guest button shows only when the player's war style is War_Guest;
            // RefreshExitGuest repeats this check later.
            g_Func.SetGOActive(m_Btn_ExitGuest.gameObject, WL.InGamePlayer.War_Style == E_WarType.War_Guest);
        }
        trans = transform.FindChild("RolePanel");
        if (trans != null)
        {
            m_RolePanel = trans.gameObject;
            trans = m_RolePanel.transform.FindChild("FightUnit");
            if (trans != null)
            {
                // The template stays hidden; SetNPC passes it to CreateNew for each fighter.
                m_DefaultUnit = trans.gameObject;
                g_Func.SetGOActive(m_DefaultUnit.gameObject, false);
            }
            trans = m_RolePanel.transform.FindChild("Label_CountDown");
            if (trans != null)
            {
                m_LabelCountDown = trans.gameObject.GetComponent<UILabel>();
                // Cleared so nothing shows until Update writes the countdown.
                m_LabelCountDown.text = string.Empty;
            }
            trans = m_RolePanel.transform.FindChild("Panel_SkillInfo");
            if (trans != null)
            {
                m_Panel_SkillInfo = trans.gameObject;
                trans = m_Panel_SkillInfo.transform.FindChild("Label_SkillName");
                if (trans != null)
                {
                    m_Label_SkillName = trans.gameObject.GetComponent<UILabel>();
                }
                trans = m_Panel_SkillInfo.transform.FindChild("Btn_CancelSkill");
                if (trans != null)
                {
                    m_Btn_CancelSkill = trans.gameObject.GetComponent<UIButton>();
                    // The cancel button in the skill info panel undoes the current choice through
                    // CancelCurrentChoose.
                    m_Btn_CancelSkill.onClick.Add(new EventDelegate(CancelCurrentChoose));
                }
                // Skill info starts hidden; ShowTargetArrow shows it through ShowSkillInfo.
                g_Func.SetGOActive(m_Panel_SkillInfo, false);
            }
        }

        // ShowChoosePanel later positions this panel from fighter StartPos values, even though it
        // lives under FightStatusUI.
        trans = WL.FormRoot.transform.FindChild("FightStatusUI/Panel_FightChoose");
        if (trans != null)
        {
            m_ChoosePanel = trans.gameObject;

            trans = m_ChoosePanel.transform.FindChild("Btn_Attack");
            if (trans != null)
            {
                m_Btn_Attack = trans.gameObject.GetComponent<UIButton>();
                m_Btn_Attack.onClick.Add(new EventDelegate(OnClickNormalAttack));
            }
            trans = m_ChoosePanel.transform.FindChild("Btn_Skill");
            if (trans != null)
            {
                m_Btn_Skill = trans.gameObject.GetComponent<UIButton>();
                m_Btn_Skill.onClick.Add(new EventDelegate(OnClickSkillAttack));
            }
            // The child is looked up under the exact name Btn_Gurd; if it is missing, m_Btn_Guard
            // stays null.
            trans = m_ChoosePanel.transform.FindChild("Btn_Gurd");
            if (trans != null)
            {
                m_Btn_Guard = trans.gameObject.GetComponent<UIButton>();
                m_Btn_Guard.onClick.Add(new EventDelegate(OnClickGuard));
            }
            trans = m_ChoosePanel.transform.FindChild("Btn_Grab");
            if (trans != null)
            {
                m_Btn_Grab = trans.gameObject.GetComponent<UIButton>();
                m_Btn_Grab.onClick.Add(new EventDelegate(OnClickGrab));
            }
            trans = m_ChoosePanel.transform.FindChild("Btn_Escape");
            if (trans != null)
            {
                m_Btn_Escape = trans.gameObject.GetComponent<UIButton>();
                m_Btn_Escape.onClick.Add(new EventDelegate(OnClickEscape));
            }
            trans = m_ChoosePanel.transform.FindChild("Btn_Auto");
            if (trans != null)
            {
                m_Btn_Auto = trans.gameObject.GetComponent<UIButton>();
                m_Btn_Auto.onClick.Add(new EventDelegate(OnClickAuto));
            }
            trans = m_ChoosePanel.transform.FindChild("Btn_Item");
            if (trans != null)
            {
                m_Btn_Item = trans.gameObject.GetComponent<UIButton>();
                m_Btn_Item.onClick.Add(new EventDelegate(OnClickItem));
            }
            trans = m_ChoosePanel.transform.FindChild("Btn_Choose");
            if (trans != null)
            {
                m_Btn_Choose = trans.gameObject.GetComponent<UIButton>();
                m_Btn_Choose.onClick.Add(new EventDelegate(OnClickChoose));
            }
            trans = m_ChoosePanel.transform.FindChild("Forbid_Item");
            if( trans != null )
            {
                m_Forbid_Item = trans.gameObject.GetComponent<UISprite>();
                if( m_Forbid_Item != null )
                {
                    // Item use is blocked in these five war types. The same list gates OnClickItem
                    // and RefreshForbit, so all three must change together.
                    g_Func.SetGOActive(m_Forbid_Item, CFightManager.FFWarType == E_FWSType.FWS_SerWorldPK
                        || CFightManager.FFWarType == E_FWSType.FWS_SerPKFakePlayer
                        || CFightManager.FFWarType == E_FWSType.FWS_CooperatePK
                        || CFightManager.FFWarType == E_FWSType.FWS_CooperatePKNpc
                        || CFightManager.FFWarType == E_FWSType.FWS_CooperateEventFight);
                }
            }
            // The panel stays hidden until Start, or a later ShowChoosePanel, picks a fighter.
            g_Func.SetGOActive(m_ChoosePanel, false);
        }
    }

    /// <summary>
    /// Places a fighter at 1-based (byCol, byRow). Cells outside 1..4 and occupied cells are
    /// ignored, so a second call for the same cell keeps the first unit. For player kinds iNPCID is
    /// the unit's own ID; for every other kind iMasterID names the owner and iNPCID, cast to
    /// ushort, names the NPC.
    /// </summary>
    public void SetNPC(int iMasterID, int iNPCID, ushort wPetModelingID, byte byCol, byte byRow, Game.Type.Role.E_HumKind eHumanKind)
    {
        // Zero must be rejected because the grid index below subtracts 1.
        if (byCol <= 0 || byRow <= 0)
        {
            return;
        }
        if (byCol > C_MaxColm || byRow > C_MaxRow)
        {
            return;
        }
        // Duplicate placements return here, before a new unit is created.
        if (m_FightPool[byCol - 1, byRow - 1] != null)
        {
            return;
        }
        // create new fight unit
        CFightUnit unit = ScriptableObject.CreateInstance<CFightUnit>();
        m_FightPool[byCol - 1, byRow - 1] = unit;
        // The local player's own unit is recognised by ID and player kind. It becomes
        // m_PlayerFighter and puts the status UI into fight mode.
        if (iNPCID == WL.InGamePlayer.ID)
        {
            if (eHumanKind == Game.Type.Role.E_HumKind.Players || eHumanKind == Game.Type.Role.E_HumKind.Player)
            {
                m_PlayerFighter = unit;
                if (FightStausUI != null)
                {
                    FightStausUI.InFight(true);
                }
            }
        }
        // create game object
        if (eHumanKind == Game.Type.Role.E_HumKind.Player)
        {
            unit.CreateNew(byCol, byRow, m_DefaultUnit, iNPCID, 0, 0);
        }
        else if (eHumanKind == Game.Type.Role.E_HumKind.Players)
        {
            unit.CreateNew(byCol, byRow, m_DefaultUnit, iNPCID, 0, 0);
            // add follower fight npc
            if (FightStausUI != null)
            {
                // Other players go into the status UI only when they stand on the local player's
                // side; for example, the local player in column 2 and an ally in column 1 both
                // satisfy Col <= 2. This needs m_PlayerFighter, so an ally placed before the local
                // player is not listed.
                if (iNPCID != WL.InGamePlayer.ID && m_PlayerFighter != null)
                {
                    if ((m_PlayerFighter.Col <= 2 && byCol <= 2) || (m_PlayerFighter.Col > 2 && byCol > 2))
                    {
                        FightStausUI.AddPlayer(iNPCID);
                    }
                }
            }
        }
        else
        {
            // Non-player units are created with the owner's ID, the NPC ID and the model ID, and
            // every one is added to the status UI.
            unit.CreateNew(byCol, byRow, m_DefaultUnit, iMasterID, (ushort)iNPCID, wPetModelingID);
            if (FightStausUI != null)
            {
                FightStausUI.AddFNPC(byCol, byRow);
            }
            // A unit owned by the local player starts as chosen if the player has already chosen.
            // This reads m_PlayerFighter, so the player must be registered first.
            if (iMasterID == WL.InGamePlayer.ID)
            {
                if (m_PlayerFighter.IsChoosed)
                {
                    unit.IsChoosed = true;
                }
            }
        }

        // The main form is put into fight mode on every successful placement.
        if (CMainForm.Instance != null)
        {
            CMainForm.Instance.InFight(true);
        }
    }
    /// <summary>
    /// Debug builds only. Fills every empty cell with a Player-kind copy of the local player in the
    /// Prepare pose, giving a full 4 by 4 grid.
    /// </summary>
    public void DebugSet8V8()
    {
        if (!WL.IsDebug)
        {
            return;
        }
        for (int colm = 1; colm <= 4; colm++)
        {
            for (int row = 1; row <= 4; row++)
            {
                if (m_FightPool[colm - 1, row - 1] != null)
                {
                    continue;
                }
                // iNPCID equals the local player's ID and the kind is Player, so each call also
                // reassigns m_PlayerFighter; after the loop it points at the last cell filled.
                SetNPC(WL.InGamePlayer.ID, WL.InGamePlayer.ID, 0, (byte)colm, (byte)row, Game.Type.Role.E_HumKind.Player);
                m_FightPool[colm - 1, row - 1].SetPose(E_Pose.Prepare);
            }
        }
    }
    /// <summary>
    /// Returns the unit at 1-based (byCol, byRow), or null outside the grid. The bytes are
    /// decremented in place, so 0 wraps to 255 and fails the upper-bound test; for example, (0, 2)
    /// becomes (255, 1) and gives null.
    /// </summary>
    public CFightUnit GetFighter(byte byCol, byte byRow)
    {
        --byCol;
        --byRow;
        if (byCol >= 0 && byCol < C_MaxColm && byRow >= 0 && byRow < C_MaxRow)
        {
            return m_FightPool[byCol, byRow];
        }
        return null;
    }

    /// <summary>
    /// Moves the selection to the next fighter that can still choose and opens the panel above it.
    /// When none is left, it tells the fight manager that choosing is over and hides the panel.
    /// With auto fight on, AutoSetSkill decides for the new fighter at once; that ends in
    /// SetTarget, which re-enters here, so the remaining fighters are handled in one chain.
    /// </summary>
    public void ShowChoosePanel()
    {
        // Guests never choose actions, so nothing changes for them.
        if (WL.InGamePlayer.War_Style == E_WarType.War_Guest)
        {
            return;
        }
        GetNextChooseFighter();
        if (m_CurrentChooseFighter == null)
        {
            // ChooseOver runs before the panel hides. The panel block below is then skipped
            // because the chooser is null.
            WL.GameManager.FightManage.ChooseOver();
            HideChoosePanel();
        }
        if (m_ChoosePanel != null && m_CurrentChooseFighter != null)
        {
            g_Func.SetGOActive(m_ChoosePanel, true);
            Vector3 v3ChooseFighterPos = m_CurrentChooseFighter.StartPos;
            // The panel goes 25 units above the fighter's start position and 1 unit lower on z.
            m_ChoosePanel.transform.localPosition = new Vector3(v3ChooseFighterPos.x, v3ChooseFighterPos.y + C_FightChooseUpShift, v3ChooseFighterPos.z - 1f);
            COneFighterInfo onefighterinfo = WL.GameManager.FightManage.GetFighterInfo(m_CurrentChooseFighter.Col, m_CurrentChooseFighter.Row);
            // Only the local player's own fighter ties the skill button to BodyOffId: the button
            // is enabled only when BodyOffId is 0. Every other fighter keeps it enabled.
            if (onefighterinfo != null && onefighterinfo.PID == WL.InGamePlayer.ID)
            {
                // check skill attack
                m_Btn_Skill.isEnabled = WL.InGamePlayer.BodyOffId == 0;
            }
            else
            {
                m_Btn_Skill.isEnabled = true;
            }

            if (m_Btn_Choose != null)
            {
                // The repeat button is hidden while IsFirstFight is true.
                g_Func.SetGOActive(m_Btn_Choose.gameObject, !m_CurrentChooseFighter.IsFirstFight);

                // The sprite mirrors the button of the last action. Any value not listed,
                // including LastChoose itself, shows the attack sprite.
                switch (m_CurrentChooseFighter.LastChoose)
                {
                    case E_FightChoose.NormalAttack:
                        {
                            m_Btn_Choose.normalSprite = m_Btn_Attack.normalSprite;
                        }
                        break;
                    case E_FightChoose.SkillAttack:
                        {
                            m_Btn_Choose.normalSprite = m_Btn_Skill.normalSprite;
                        }
                        break;
                    case E_FightChoose.Guard:
                        {
                            m_Btn_Choose.normalSprite = m_Btn_Guard.normalSprite;
                        }
                        break;
                    case E_FightChoose.Grab:
                        {
                            m_Btn_Choose.normalSprite = m_Btn_Grab.normalSprite;
                        }
                        break;
                    case E_FightChoose.Esacape:
                        {
                            m_Btn_Choose.normalSprite = m_Btn_Escape.normalSprite;
                        }
                        break;
                    case E_FightChoose.Auto:
                        {
                            m_Btn_Choose.normalSprite = m_Btn_Auto.normalSprite;
                        }
                        break;
                    case E_FightChoose.Item:
                        {
                            m_Btn_Choose.normalSprite = m_Btn_Item.normalSprite;
                        }
                        break;
                    default:
                        {
                            m_Btn_Choose.normalSprite = m_Btn_Attack.normalSprite;
                        }
                        break;
                }
            }
        }
        // In auto fight the new chooser gets its action immediately.
        if (IsAutoFight)
        {
            AutoSetSkill();
        }
    }

    /// <summary>
    /// Sets m_CurrentChooseFighter to the next of the local player's fighters that may still act.
    /// The player's own unit comes first. Then the player's side's two columns are scanned column
    /// by column and row by row, and the first unit passing every filter wins. If nothing passes,
    /// the field becomes null.
    /// </summary>
    private void GetNextChooseFighter()
    {
        if (m_PlayerFighter.IsChoosed == false && !m_PlayerFighter.IsDead)
        {
            // SealStatus from 1 to 50 blocks acting; 0 and values above 50 allow it. FaintStatus
            // 173 also blocks, here and in the scan below.
            if (m_PlayerFighter.SealStatus < 1 || m_PlayerFighter.SealStatus > 50)
            {
                if (m_PlayerFighter.FaintStatus != 173)
                {
                    m_CurrentChooseFighter = m_PlayerFighter;
                    // For the player's own unit the item form and hotkey image switch to index 0;
                    // other fighters use their NPCIdx below.
                    UI_ItemForm.FightInfoPlayer = 0;
                    UI_HotKeyForm.ShowHotImg(0);
                    return;
                }
            }
        }
        // The player's side as zero-based columns: 0..1 by default, 2..3 when the player is in the
        // Right party.
        int startcolm = 0, toColm = 1;
        if (m_PlayerFighter.FightPartyKind == E_FightPartyKind.Right)
        {
            startcolm = 2;
            toColm = 3;
        }
        for (int colm = startcolm; colm <= toColm; colm++)
        {
            for (int row = 0; row < C_MaxRow; ++row)
            {
                if (m_FightPool[colm, row] == null)
                {
                    continue;
                }
                COneFighterInfo fighter = WL.GameManager.FightManage.GetFighterInfo(m_FightPool[colm, row].Col, m_FightPool[colm, row].Row);
                // Units of other players are skipped, as is anything whose MasterID is not the
                // local player, so only the local player's own units are offered.
                if (fighter.HumanKind == Game.Type.Role.E_HumKind.Players && fighter.PID != WL.InGamePlayer.ID)
                {
                    continue;
                }
                if (fighter.MasterID != WL.InGamePlayer.ID)
                {
                    continue;
                }
                // Units that already chose, are dead or have fled cannot choose again this round.
                if (m_FightPool[colm, row].IsChoosed || m_FightPool[colm, row].IsDead || m_FightPool[colm, row].IsFlee)
                {
                    continue;
                }
                if (m_FightPool[colm, row].SealStatus >= 1 && m_FightPool[colm, row].SealStatus <= 50)
                {
                    continue;
                }
                if (m_FightPool[colm, row].FaintStatus == 173)
                {
                    continue;
                }
                // set current
                m_CurrentChooseFighter = m_FightPool[colm, row];
                // The item form and hotkey image follow the newly chosen unit's NPCIdx.
                UI_ItemForm.FightInfoPlayer = (byte)fighter.NPCIdx;
                UI_HotKeyForm.ShowHotImg(fighter.NPCIdx);
                return;
            }
        }
        // Reached only when no unit passed, which signals ShowChoosePanel to end the choosing.
        m_CurrentChooseFighter = null;
    }

    /// <summary>
    /// Calls ClearOnce on the round action of every living unit that has one; empty cells, dead
    /// units and units without a round action are skipped.
    /// </summary>
    public void ClearAllSkillMotion()
    {
        for (int row = 0; row < 4; row++)
        {
            for (int colm = 0; colm < 4; colm++)
            {
                if (m_FightPool[row, colm] == null)
                {
                    continue;
                }
                if (m_FightPool[row, colm].IsDead)
                {
                    continue;
                }
                if (m_FightPool[row, colm].RoundAction == null)
                {
                    continue;
                }
                m_FightPool[row, colm].RoundAction.ClearOnce();
            }
        }
    }
    /// <summary>
    /// Starts a new choosing round. It clears every unit's choice, then lets each unit run its
    /// death check, removes all arrows, and opens the panel for the first fighter. Without a player
    /// unit nothing happens, which also keeps GetNextChooseFighter from reading a null
    /// m_PlayerFighter.
    /// </summary>
    public void ResetChoose()
    {
        if (m_PlayerFighter == null)
        {
            return;
        }
        for (int row = 0; row < 4; row++)
        {
            for (int colm = 0; colm < 4; colm++)
            {
                if (m_FightPool[row, colm] == null)
                {
                    continue;
                }
                m_FightPool[row, colm].ResetChoose();
            }
        }
        for (int row = 0; row < 4; row++)
        {
            for (int colm = 0; colm < 4; colm++)
            {
                if (m_FightPool[row, colm] == null)
                {
                    continue;
                }
                // The death checks run in a separate pass, after every unit has been reset.
                m_FightPool[row, colm].CheckDead();
            }
        }
        HideAllArrow();
        ShowChoosePanel();
    }
    public void HideChoosePanel()
    {
        g_Func.SetGOActive(m_ChoosePanel, false);
    }
    /// <summary>
    /// Shows the panel as it is, without picking or moving to a fighter as ShowChoosePanel does.
    /// </summary>
    public void OnlyShowChoosePanel()
    {
        g_Func.SetGOActive(m_ChoosePanel, true);
    }
    /// <summary>
    /// Records a normal attack for the current fighter and shows arrows on living enemies. The
    /// order itself is sent later, when a target reaches SetTarget.
    /// </summary>
    private void OnClickNormalAttack()
    {
        if (m_Btn_Choose != null)
        {
            // The repeat button's sprite is updated even when no fighter is current.
            m_Btn_Choose.normalSprite = m_Btn_Attack.normalSprite;
        }
        if (m_CurrentChooseFighter != null)
        {
            m_CurrentChooseFighter.DoChoose(E_FightChoose.NormalAttack);
        }
        ShowTargetArrow();
        HideChoosePanel();
    }
    /// <summary>
    /// For the player's own unit (NPCID 0), skills are refused while BodyOffId is above 0, matching
    /// the disabled skill button in ShowChoosePanel. Otherwise the battle skill form opens for the
    /// player's ID or the NPC's ID, and the panel hides only if that form exists.
    /// </summary>
    private void OnClickSkillAttack()
    {
        if( m_CurrentChooseFighter.NPCID == 0 )
        {
            if( WL.InGamePlayer.BodyOffId > 0 )
            {
                return;
            }
        }
        if (m_Btn_Choose != null)
        {
            m_Btn_Choose.normalSprite = m_Btn_Skill.normalSprite; 
        }
        if (m_CurrentChooseFighter != null)
        {
            // to choose skill
            if (CUI_BattleSkill.instance != null)
            {
                // NPCID 0 stands for the player's own unit, so the form is opened with the
                // player's ID.
                if (m_CurrentChooseFighter.NPCID == 0)
                {
                    CUI_BattleSkill.instance.Appear(WL.InGamePlayer.ID);
                }
                else
                {
                    CUI_BattleSkill.instance.Appear(m_CurrentChooseFighter.NPCID);
                }
                HideChoosePanel();
            }
        }
    }
    /// <summary>
    /// Guard needs no target, so ShowChoosePanel is called at once instead of showing arrows.
    /// </summary>
    private void OnClickGuard()
    {
        if (m_Btn_Choose != null)
        {
            m_Btn_Choose.normalSprite = m_Btn_Guard.normalSprite;
        }
        if (m_CurrentChooseFighter != null)
        {
            m_CurrentChooseFighter.DoChoose(E_FightChoose.Guard);
        }
        ShowChoosePanel();
    }
    /// <summary>
    /// Grab needs a target. GetCurrentChooseID reports Grab's attack ID, so the arrows follow that
    /// ID's target kind, and SetTarget sends it.
    /// </summary>
    private void OnClickGrab()
    {
        if (m_Btn_Choose != null)
        {
            m_Btn_Choose.normalSprite = m_Btn_Grab.normalSprite;
        }
        if (m_CurrentChooseFighter != null)
        {
            m_CurrentChooseFighter.DoChoose(E_FightChoose.Grab);
        }
        ShowTargetArrow();
        HideChoosePanel();
    }
    /// <summary>
    /// Escape needs no target, so the flow moves straight on with ShowChoosePanel.
    /// </summary>
    private void OnClickEscape()
    {
        if (m_Btn_Choose != null)
        {
            m_Btn_Choose.normalSprite = m_Btn_Escape.normalSprite;
        }
        if (m_CurrentChooseFighter != null)
        {
            m_CurrentChooseFighter.DoChoose(E_FightChoose.Esacape);
        }
        ShowChoosePanel();
    }
    /// <summary>
    /// Records Auto for the current fighter and turns auto fight on. If auto fight was already on,
    /// the setter does nothing more.
    /// </summary>
    private void OnClickAuto()
    {
        if (m_Btn_Choose != null)
        {
            m_Btn_Choose.normalSprite = m_Btn_Auto.normalSprite;
        }
        if (m_CurrentChooseFighter != null)
        {
            m_CurrentChooseFighter.DoChoose(E_FightChoose.Auto);
        }
        // set auto choose true and auto go on
        IsAutoFight = true;
    }
    /// <summary>
    /// Item use is refused in the five war types that also show m_Forbid_Item. Otherwise the picnic
    /// box's bag slot is recorded on the player and the in-fight picnic box form opens.
    /// </summary>
    private void OnClickItem()
    {
        if(CFightManager.FFWarType == E_FWSType.FWS_SerWorldPK)
        {
            return;
        }
        if( CFightManager.FFWarType == E_FWSType.FWS_SerPKFakePlayer )
        {
            return;
        }
        if (CFightManager.FFWarType == E_FWSType.FWS_CooperatePK)
        {
            return;
        }
        if (CFightManager.FFWarType == E_FWSType.FWS_CooperatePKNpc)
        {
            return;
        }
        if (CFightManager.FFWarType == E_FWSType.FWS_CooperateEventFight)
        {
            return;
        }
        if (m_Btn_Choose != null)
        {
            m_Btn_Choose.normalSprite = m_Btn_Item.normalSprite;
        }
        // 戰鬥中的道具: 野餐盒 (CUI_PicnicBoxFormForFight 選格後以 SetCurrentUseItem 下令); 如地圖中使用時, 先記下野餐盒在背包的格子
        WL.InGamePlayer.PicnicBoxItemIdx = WL.InGamePlayer.FindItem((ushort)Game.Const.gSpecialIDConst.PicnicBoxID);
        UIHandle.PicnicBoxFormForFight.Appear();
    }
    /// <summary>
    /// Repeats the fighter's last action. A remembered skill is first checked against the fighter's
    /// SP and refused with a short message when SP is too low. After DoChoose(LastChoose), a normal
    /// attack, or a skill whose FightWay is 1 or 2, goes straight to the remembered target when
    /// LastChooseCol is set; other skills, and a first use with nothing remembered, show arrows
    /// instead.
    /// </summary>
    private void OnClickChoose()
    {
        if( m_CurrentChooseFighter == null )
        {
            return;
        }
        if( m_CurrentChooseFighter.LastChoose == E_FightChoose.SkillAttack )
        {
            COneSkillData skillData = DataMgrs.SkillData.FindOne(m_CurrentChooseFighter.ChooseSkillID);
			int fighterSp = WL.GameManager.FightManage.GetFighterAttr(m_CurrentChooseFighter.Col, m_CurrentChooseFighter.Row, E_AttrKind.Sp);
			if (fighterSp < skillData.ReduceSP)
            {
                AC_shortMsgForm.showMsg("Sp不足无法使用", 1.2f);
                return;
            }
        }
        // The same LastChoose value is chosen again; the branches below then read it to decide how
        // the target is found.
        m_CurrentChooseFighter.DoChoose(E_FightChoose.LastChoose);
        if (m_CurrentChooseFighter.LastChoose == E_FightChoose.NormalAttack
            || m_CurrentChooseFighter.LastChoose == E_FightChoose.SkillAttack)
        {
            bool bSelfOuw = true;
            if( m_CurrentChooseFighter.LastChoose == E_FightChoose.SkillAttack )
            {
                COneSkillData skillData = DataMgrs.SkillData.FindOne(m_CurrentChooseFighter.ChooseSkillID);
                if( skillData.FightWay != 2 && skillData.FightWay != 1 )
                {
                    bSelfOuw = false;
                }
            }
            if( bSelfOuw && m_CurrentChooseFighter.LastChooseCol > 0 )
            {
                // AutoSetTarget falls back to a living unit on that side when the remembered cell
                // is empty or dead.
                AutoSetTarget(m_CurrentChooseFighter.LastChooseCol, m_CurrentChooseFighter.LastChooseRow);
            }
            else
            {
                ShowTargetArrow();
                HideChoosePanel();
            }
            
        }
        else if (m_CurrentChooseFighter.LastChoose == E_FightChoose.Grab )
        {
            // Grab always needs a fresh target, so arrows are shown.
            ShowTargetArrow();
            HideChoosePanel();
        }
        else
        {
            // Every other repeated action needs no target here, so the next fighter is shown.
            ShowChoosePanel();
        }
    }

    /// <summary>
    /// Returns Right for Left, and Left for anything else, including None.
    /// </summary>
    private E_FightPartyKind FindEnemyPartyKind(E_FightPartyKind eFightPartyKind)
    {
        E_FightPartyKind ePartyKind = E_FightPartyKind.None;
        if( eFightPartyKind == E_FightPartyKind.Left )
        {
            ePartyKind = E_FightPartyKind.Right;
        }
        else
        {
            ePartyKind = E_FightPartyKind.Left;
        }
        return ePartyKind;
    }
    /// <summary>
    /// Chooses the current fighter's action without input. When the auto-play flags are working,
    /// AutoSetToFight's rule chain gets the first try. If it returns false, the fight manager's
    /// auto skill for this cell is used; a zero ID, or a skill SetCurrentFightChoose refuses,
    /// becomes a normal attack. Both default paths end in AutoSetTarget, which sends the order.
    /// </summary>
    private void AutoSetSkill()
    {
        if (m_CurrentChooseFighter != null)
        {
            // set fight ai
            if (Game.Logic.Flags.AutoPlay != null && Game.Logic.Flags.AutoPlay.IsWorking )
            {
                if( AutoSetToFight() )
                {
                    return;
                }
            }
            // set default
            ushort wSkillID = WL.GameManager.FightManage.GetAutoSkill(m_CurrentChooseFighter.Col, m_CurrentChooseFighter.Row);
            if (wSkillID == 0)
            {
                m_CurrentChooseFighter.DoChoose(E_FightChoose.NormalAttack);
                // set the skill choose
                AutoSetTarget();
            }
            else
            {
                // A refused skill falls back to a normal attack, but AutoSetTarget still runs, so
                // an order is always attempted.
                if (!SetCurrentFightChoose(wSkillID))
                {
                    m_CurrentChooseFighter.DoChoose(E_FightChoose.NormalAttack);
                }
                // set the skill choose
                AutoSetTarget();
            }
            
        }
    }

    /// <summary>
    /// Loads the advanced settings for the chooser's kind, Players or FollowNpc, and tries the rule
    /// handlers in fixed priority: fallen own-side unit, enemy HP, own-side HP, own-side SP,
    /// per-round list, order list, then a plain normal attack. A handler that returns true has
    /// already sent its order, so the later ones are skipped. Other kinds return false, and
    /// AutoSetSkill takes its default path.
    /// </summary>
    private bool AutoSetToFight()
    {
        bool bRes = false;
        if( m_CurrentChooseFighter == null )
        {
            return bRes;
        }
        rAdvSettingInfo advSettingInfo = new rAdvSettingInfo();
        advSettingInfo.Init();
        E_HumKind eHumKind = WL.GameManager.FightManage.GetFighterHumKind(m_CurrentChooseFighter.Col, m_CurrentChooseFighter.Row);
        if (eHumKind == E_HumKind.Players)
        {
            advSettingInfo.CopyFrom(Game.Logic.Flags.AutoPlay.GetAdvSettingInfo(E_AdvSettingKind.Player));
        }
        else if (eHumKind == E_HumKind.FollowNpc)
        {
            advSettingInfo.CopyFrom(Game.Logic.Flags.AutoPlay.GetAdvSettingInfo(E_AdvSettingKind.Pet));
        }
        else
        {
            return bRes;
        }
        // set fight ai
        if (!bRes)
        {
            bRes = OnMySideDie_AutoPlay(advSettingInfo);
        }
        if (!bRes)
        {
            bRes = OnEnemyLessThanHP_AutoPlay(advSettingInfo);
        }
        if (!bRes)
        {
            bRes = OnMySideLessThanHP_AutoPlay(advSettingInfo);
        }
        if (!bRes)
        {
            bRes = OnMySideLessThanSP_AutoPlay(advSettingInfo);
        }
        if ( !bRes )
        {
            bRes = OnRoundProcess_AutoPlay(advSettingInfo);
        }
        if (!bRes)
        {
            bRes = OnOrderProcess_AutoPlay(advSettingInfo);
        }
        if (!bRes)
        {
            bRes = UseNormalAttack();
        }
        return bRes;  
    }

    /// <summary>
    /// Last-resort rule. It targets the first living enemy that FindEmemy finds with GeneralAttack
    /// through SkillUseCheck and SetCurrentFightChoose, so on success the fighter is recorded as
    /// SkillAttack carrying that ID. Returns false when no living enemy exists or the check
    /// refuses.
    /// </summary>
    private bool UseNormalAttack()
    {
        bool bRes = false;
        ushort wSkillID = (ushort)ENormalAttackID.GeneralAttack;
        Vector2 v2AtkerIdx = Vector2.zero;
        Vector2 v2EmemyIdx = Vector2.zero;
        if (m_CurrentChooseFighter == null)
        {
            return bRes;
        }
        if (m_PlayerFighter == null)
        {
            return bRes;
        }
        E_FightPartyKind fightPartyKind = m_PlayerFighter.FightPartyKind;
        E_FightPartyKind enemyPartyKind = FindEnemyPartyKind(fightPartyKind);
        v2AtkerIdx = new Vector2(m_CurrentChooseFighter.Col, m_CurrentChooseFighter.Row);
        v2EmemyIdx = FindEmemy(enemyPartyKind);
        // Vector2.zero means no target. Real positions are 1-based, so (0, 0) never names a cell.
        if (v2EmemyIdx != Vector2.zero)
        {
            if (!SkillUseCheck(wSkillID, v2AtkerIdx, v2EmemyIdx))
            {
                return bRes;
            }
            bRes = SetCurrentFightChoose(wSkillID);
        }
        if (bRes)
        {
            AutoSetTarget2((byte)v2EmemyIdx.x, (byte)v2EmemyIdx.y);
        }
        return bRes;
    }

    /// <summary>
    /// With UseAssignSkill set, tries the two order slots in turn, skipping empty ones (ID 0 or
    /// kind None). Protect and Switch aim at the fighter itself and everything else at the first
    /// living enemy. The first slot that passes SkillUseCheck and SetCurrentFightChoose is sent.
    /// </summary>
    private bool OnOrderProcess_AutoPlay( rAdvSettingInfo advSettingInfo )
    {
        bool bRes = false;
        ushort wSkillID = 0;
        Vector2 v2AtkerIdx = Vector2.zero;
        Vector2 v2EmemyIdx = Vector2.zero;
        if (m_CurrentChooseFighter == null)
        {
            return bRes;
        }
        if (m_PlayerFighter == null)
        {
            return bRes;
        }
        if( !advSettingInfo.UseAssignSkill )
        {
            return bRes;
        }
        E_FightPartyKind fightPartyKind = m_PlayerFighter.FightPartyKind;
        E_FightPartyKind enemyPartyKind = FindEnemyPartyKind(fightPartyKind);
        v2AtkerIdx = new Vector2(m_CurrentChooseFighter.Col, m_CurrentChooseFighter.Row);
        for( int i = 0; i < 2; ++i )
        {
            if( advSettingInfo.IDList_Order[i].ID == 0 )
            {
                continue;
            }
            if( advSettingInfo.IDList_Order[i].EIDKind == E_IDKind.None )
            {
                continue;
            }
            wSkillID = advSettingInfo.IDList_Order[i].ID;
            // check is self
            if (wSkillID == (ushort)ENormalAttackID.Protect || wSkillID == (ushort)ENormalAttackID.Switch)
            {
                // Protect and Switch are cast on the chooser's own cell.
                v2EmemyIdx = v2AtkerIdx;
            }
            else
            {
                v2EmemyIdx = FindEmemy(enemyPartyKind);
            }
            if (v2EmemyIdx != Vector2.zero)
            {
                if ( !SkillUseCheck(wSkillID, v2AtkerIdx, v2EmemyIdx) )
                {
                    continue;
                }
                bRes = SetCurrentFightChoose( wSkillID );
                if( bRes )
                {
                    break;
                }
            }
        }   
        if (bRes)
        {
            AutoSetTarget2((byte)v2EmemyIdx.x, (byte)v2EmemyIdx.y);
        }
        return bRes;
    }

    /// <summary>
    /// Walks the per-round list with a counter stored on the player: AutoProcCount[1] for a Players
    /// chooser and [2] for a FollowNpc chooser. Each attempt reads the slot the counter names and
    /// then advances it, with at most three attempts per call and never past 3, so the list is used
    /// up across calls rather than restarting. Example: counter 1, slot 1 empty, slot 2 a usable
    /// skill; slot 1 is skipped, slot 2 is chosen, and the counter ends at 3.
    /// </summary>
    private bool OnRoundProcess_AutoPlay (rAdvSettingInfo advSettingInfo )
    {
        bool bRes = false;
        ushort wSkillID = 0;
        Vector2 v2AtkerIdx = Vector2.zero;
        Vector2 v2EmemyIdx = Vector2.zero;
        byte byPlayerIdx = 0;
        int iCount = 0;
        Cplayer player = null;
        if (m_CurrentChooseFighter == null)
        {
            return bRes;
        }
        if (m_PlayerFighter == null)
        {
            return bRes;
        }
        if( !advSettingInfo.UseOnRound )
        {
            return bRes;
        }
        player = WL.InGamePlayer;
        E_FightPartyKind fightPartyKind = m_PlayerFighter.FightPartyKind;
        E_FightPartyKind enemyPartyKind = FindEnemyPartyKind(fightPartyKind);
        E_ToWho eToWho;
        E_HumKind eHumKind = WL.GameManager.FightManage.GetFighterHumKind(m_CurrentChooseFighter.Col, m_CurrentChooseFighter.Row);
        if (eHumKind == E_HumKind.Players)
        {
            byPlayerIdx = 1;
        }
        else if (eHumKind == E_HumKind.FollowNpc)
        {
            byPlayerIdx = 2;
        }
        else
        {
            return bRes;
        }
        v2AtkerIdx = new Vector2(m_CurrentChooseFighter.Col, m_CurrentChooseFighter.Row);
        // The loop variable only limits the number of attempts; the slot index comes from the
        // counter.
        for (int i = 1; i < 4; ++i )
        {
            iCount = player.AutoProcCount[byPlayerIdx];
            if( iCount >= 3 )
            {
                break;
            }
            // The counter advances before the slot is checked, so empty or refused slots are used
            // up as well.
            player.AutoProcCount[byPlayerIdx] = iCount + 1;
            if ( advSettingInfo.IDList_Round[iCount].ID == 0 )
            {
                continue;
            }
            if( advSettingInfo.IDList_Round[iCount].EIDKind == E_IDKind.None )
            {
                continue;
            }
            wSkillID = advSettingInfo.IDList_Round[iCount].ID;
            eToWho = advSettingInfo.IDList_Round[iCount].EToWho;
            // check is self
            v2EmemyIdx = FindCastTarget(wSkillID, eToWho);
            if (v2EmemyIdx != Vector2.zero)
            {
                // Skills go through SkillUseCheck and SetCurrentFightChoose. Items go through
                // AutoUseItemInFight, which looks for a usable bag slot.
                if( advSettingInfo.IDList_Round[iCount].EIDKind == E_IDKind.SKill )
                {
                    if (!SkillUseCheck(wSkillID, v2AtkerIdx, v2EmemyIdx))
                    {
                        continue;
                    }
                    bRes = SetCurrentFightChoose(wSkillID);
                    if (bRes)
                    {
                        break;
                    }
                }
                else if( advSettingInfo.IDList_Round[iCount].EIDKind == E_IDKind.Item )
                {
                    bRes = AutoUseItemInFight(wSkillID);
                    if( bRes )
                    {
                        break;
                    }
                }
            }
        }
        if (bRes)
        {
            AutoSetTarget2((byte)v2EmemyIdx.x, (byte)v2EmemyIdx.y);
        }
        return bRes;
    }

    /// <summary>
    /// Fires when UseOnWhenHPSP is set and the chosen unit's SP is below SPValue, using
    /// ID_LessThanSP as a skill or an item. A zero SPValue, an empty ID or kind None turns the rule
    /// off.
    /// </summary>
    private bool OnMySideLessThanSP_AutoPlay(rAdvSettingInfo advSettingInfo)
    {
        bool bRes = false;
        ushort wSkillID = 0;
        Vector2 v2AtkerIdx = Vector2.zero;
        Vector2 v2EmemyIdx = Vector2.zero;
        COneFighterInfo ememyFighterInfo = null;
        COneSkillData skillData = new COneSkillData();
        if (m_CurrentChooseFighter == null)
        {
            return bRes;
        }
        if (m_PlayerFighter == null)
        {
            return bRes;
        }
        if (!advSettingInfo.UseOnWhenHPSP)
        {
            return bRes;
        }
        if (advSettingInfo.ID_LessThanSP.ID == 0)
        {
            return bRes;
        }
        if (advSettingInfo.ID_LessThanSP.EIDKind == E_IDKind.None)
        {
            return bRes;
        }
        if (advSettingInfo.SPValue == 0)
        {
            return bRes;
        }
        wSkillID = advSettingInfo.ID_LessThanSP.ID;
        E_FightPartyKind fightPartyKind = m_PlayerFighter.FightPartyKind;
        E_FightPartyKind enemyPartyKind = FindEnemyPartyKind(fightPartyKind);
        v2AtkerIdx = new Vector2(m_CurrentChooseFighter.Col, m_CurrentChooseFighter.Row);
        // find sp less target
        v2EmemyIdx = v2AtkerIdx;
        if (advSettingInfo.ESideType_LessThanSP == E_SideType.My)
        {
            v2EmemyIdx = FindLowSP(fightPartyKind, advSettingInfo.ID_LessThanSP);
        }
        else if (advSettingInfo.ESideType_LessThanSP == E_SideType.Player)
        {
            // if not protect oneself
            if (v2AtkerIdx.x == 2)
            {
                v2EmemyIdx.x--;
            }
            else if (v2AtkerIdx.x == 3)
            {
                v2EmemyIdx.x++;
            }
        }
        else
        {
            // if not protect oneself
            if (v2AtkerIdx.x == 1 )
            {
                v2EmemyIdx.x++;
            }
            else if (v2AtkerIdx.x == 4)
            {
                v2EmemyIdx.x--;
            }
        }
        if (v2EmemyIdx != Vector2.zero)
        {
            // The SP compared is the fight manager's record for that cell; a cell without a record
            // ends the rule.
            ememyFighterInfo = WL.GameManager.FightManage.GetFighterInfo((byte)v2EmemyIdx.x, (byte)v2EmemyIdx.y);
            if (ememyFighterInfo == null)
            {
                return bRes;
            }
            // check sp value
            if (ememyFighterInfo.SP >= advSettingInfo.SPValue)
            {
                return bRes;
            }
            if (advSettingInfo.ID_LessThanSP.EIDKind == E_IDKind.SKill)
            {
                // check skill task
                skillData = DataMgrs.SkillData.FindOne(wSkillID);
                // For skills, the SP-checked unit is replaced as target when the skill's
                // TargetKind is Me (the fighter) or Enemy (the first living enemy); other kinds
                // keep it. A skill missing from the data (ID 0) leaves bRes false.
                if (skillData.ID > 0)
                {
                    if (skillData.TargetKind == (int)E_TargetType.Me)
                    {
                        v2EmemyIdx = v2AtkerIdx;
                    }
                    else if (skillData.TargetKind == (int)E_TargetType.Enemy)
                    {
                        v2EmemyIdx = FindEmemy(enemyPartyKind);
                    }
                    if (!SkillUseCheck(wSkillID, v2AtkerIdx, v2EmemyIdx))
                    {
                        return bRes;
                    }
                    bRes = SetCurrentFightChoose(wSkillID);
                }
            }
            else if (advSettingInfo.ID_LessThanSP.EIDKind == E_IDKind.Item)
            {
                // Items keep the SP-checked unit as the target for AutoSetTarget2.
                bRes = AutoUseItemInFight(wSkillID);
            }
        }

        if (bRes)
        {
            AutoSetTarget2((byte)v2EmemyIdx.x, (byte)v2EmemyIdx.y);
        }
        return bRes; 
    }

    /// <summary>
    /// Same structure as the SP rule, but it compares HP with HPValue and uses ID_LessThanHP and
    /// ESideType_LessThanHP. The column shifts for side Player and the other side types are the
    /// same as for SP.
    /// </summary>
    private bool OnMySideLessThanHP_AutoPlay(rAdvSettingInfo advSettingInfo)
    {
        bool bRes = false;
        ushort wSkillID = 0;
        Vector2 v2AtkerIdx = Vector2.zero;
        Vector2 v2EmemyIdx = Vector2.zero;
        COneFighterInfo ememyFighterInfo = null;
        COneSkillData skillData = new COneSkillData();
        // to find a low hp to replace
        if (m_CurrentChooseFighter == null)
        {
            return bRes;
        }
        if (m_PlayerFighter == null)
        {
            return bRes;
        }
        if( !advSettingInfo.UseOnWhenHPSP )
        {
            return bRes;
        }
        if (advSettingInfo.ID_LessThanHP.ID == 0)
        {
            return bRes;
        }
        if (advSettingInfo.ID_LessThanHP.EIDKind == E_IDKind.None)
        {
            return bRes;
        }
        if (advSettingInfo.HPValue == 0)
        {
            return bRes;
        }
        wSkillID = advSettingInfo.ID_LessThanHP.ID;
        E_FightPartyKind fightPartyKind = m_PlayerFighter.FightPartyKind;
        E_FightPartyKind enemyPartyKind = FindEnemyPartyKind(fightPartyKind);
        v2AtkerIdx = new Vector2(m_CurrentChooseFighter.Col, m_CurrentChooseFighter.Row);
        // find hp less target
        v2EmemyIdx = v2AtkerIdx;
        if (advSettingInfo.ESideType_LessThanHP == E_SideType.My)
        {
            v2EmemyIdx = FindLowHP(fightPartyKind, advSettingInfo.ID_LessThanHP);
        }
        else if (advSettingInfo.ESideType_LessThanHP == E_SideType.Player)
        {
            // if not protect oneself
            if (v2AtkerIdx.x == 2)
            {
                v2EmemyIdx.x--;
            }
            else if (v2AtkerIdx.x == 3)
            {
                v2EmemyIdx.x++;
            }
        }
        else
        {
            // if not protect oneself
            if (v2AtkerIdx.x == 1)
            {
                v2EmemyIdx.x++;
            }
            else if (v2AtkerIdx.x == 4)
            {
                v2EmemyIdx.x--;
            }
        }
        if (v2EmemyIdx != Vector2.zero)
        {
            ememyFighterInfo = WL.GameManager.FightManage.GetFighterInfo((byte)v2EmemyIdx.x, (byte)v2EmemyIdx.y);
            if (ememyFighterInfo == null)
            {
                return bRes;
            }
            // check hp value
            if (ememyFighterInfo.HP >= advSettingInfo.HPValue)
            {
                return bRes;
            }
            if (advSettingInfo.ID_LessThanHP.EIDKind == E_IDKind.SKill)
            {
                // check skill task
                skillData = DataMgrs.SkillData.FindOne(wSkillID);
                if (skillData.ID > 0)
                {
                    if (skillData.TargetKind == (int)E_TargetType.Me)
                    {
                        v2EmemyIdx = v2AtkerIdx;
                    }
                    else if (skillData.TargetKind == (int)E_TargetType.Enemy)
                    {
                        v2EmemyIdx = FindEmemy(enemyPartyKind);
                    }
                    if (!SkillUseCheck(wSkillID, v2AtkerIdx, v2EmemyIdx))
                    {
                        return bRes;
                    }
                    bRes = SetCurrentFightChoose(wSkillID);
                }
            }
            else if (advSettingInfo.ID_LessThanHP.EIDKind == E_IDKind.Item)
            {
                bRes = AutoUseItemInFight(wSkillID);
            }
        }

        if (bRes)
        {
            AutoSetTarget2((byte)v2EmemyIdx.x, (byte)v2EmemyIdx.y);
        }
        return bRes;
    }


    /// <summary>
    /// Enemy HP rule. With LessThan it finds the lowest-HP living enemy and fires when that HP is
    /// below HPValue_Enemy; with any other compare kind it takes the highest-HP enemy and fires
    /// when its HP is above the value. LessThan with HPValue_Enemy 0 could never fire, so it
    /// returns early. The cast target then comes from FindCastTarget, not from the unit whose HP
    /// was compared.
    /// </summary>
    private bool OnEnemyLessThanHP_AutoPlay(rAdvSettingInfo advSettingInfo)
    {
        bool bRes = false;
        ushort wSkillID = 0;
        Vector2 v2AtkerIdx = Vector2.zero;
        Vector2 v2EmemyIdx = Vector2.zero;
        COneFighterInfo ememyFighterInfo = null;
        bool bIsEnough = false;
        // to find a low hp to replace
        if (m_CurrentChooseFighter == null)
        {
            return bRes;
        }
        if (m_PlayerFighter == null)
        {
            return bRes;
        }
        if ( !advSettingInfo.UseOnWhenHPSP_Enemy )
        {
            return bRes;
        }
        if (advSettingInfo.ID_LessThanHP_Enemy.ID == 0)
        {
            return bRes;
        }
        if (advSettingInfo.ID_LessThanHP_Enemy.EIDKind == E_IDKind.None)
        {
            return bRes;
        }
        if ( advSettingInfo.ECompareKind_HP_Enemy == E_CompareKind.LessThan && advSettingInfo.HPValue_Enemy == 0)
        {
            return bRes;
        }
        E_FightPartyKind fightPartyKind = m_PlayerFighter.FightPartyKind;
        E_FightPartyKind enemyPartyKind = FindEnemyPartyKind(fightPartyKind);
        
        v2AtkerIdx = new Vector2(m_CurrentChooseFighter.Col, m_CurrentChooseFighter.Row);
        // find hp less target
        if (advSettingInfo.ECompareKind_HP_Enemy == E_CompareKind.LessThan)
        {
            // Both finders skip enemies already carrying this skill ID in a state slot when the
            // rule is a skill.
            v2EmemyIdx = FindLowHP(enemyPartyKind, advSettingInfo.ID_LessThanHP_Enemy);
        }
        else
        {
            v2EmemyIdx = FindMaxHP(enemyPartyKind, advSettingInfo.ID_LessThanHP_Enemy);
        }
        if (v2EmemyIdx != Vector2.zero)
        {
            ememyFighterInfo = WL.GameManager.FightManage.GetFighterInfo((byte)v2EmemyIdx.x, (byte)v2EmemyIdx.y);
            if (ememyFighterInfo == null)
            {
                return bRes;
            }
            // check hp value
            if (advSettingInfo.ECompareKind_HP_Enemy == E_CompareKind.LessThan)
            {
                bIsEnough = ememyFighterInfo.HP < advSettingInfo.HPValue_Enemy;
            }
            else
            {
                bIsEnough = ememyFighterInfo.HP > advSettingInfo.HPValue_Enemy;
            }
            if(!bIsEnough)
            {
                return bRes;
            }

            // to set replace the assigned skill
            wSkillID = advSettingInfo.ID_LessThanHP_Enemy.ID;
            E_ToWho eToWho = advSettingInfo.ID_LessThanHP_Enemy.EToWho;
            // The rule's ID is always treated as a skill here; there is no item branch.
            v2EmemyIdx = FindCastTarget(wSkillID, eToWho);
            if (!SkillUseCheck(wSkillID, v2AtkerIdx, v2EmemyIdx))
            {
                return bRes;
            }
            bRes = SetCurrentFightChoose(wSkillID);
        }
        if (bRes)
        {
            AutoSetTarget2((byte)v2EmemyIdx.x, (byte)v2EmemyIdx.y);
        }
        return bRes;
    }

    /// <summary>
    /// Fires when UseOnDie is set and a fallen unit on the player's side is still on the grid. A
    /// skill ID_OnDie targets the fallen unit, unless it is Protect or Switch (then the fighter
    /// itself) or an Enemy-target skill (then the first living enemy). An item keeps the fallen
    /// unit as its target.
    /// </summary>
    private bool OnMySideDie_AutoPlay(rAdvSettingInfo advSettingInfo)
    {
        bool bRes = false;
        ushort wSkillID = 0;
        Vector2 v2AtkerIdx = Vector2.zero;
        Vector2 v2EmemyIdx = Vector2.zero;
        if (m_CurrentChooseFighter == null)
        {
            return bRes;
        }
        if (m_PlayerFighter == null)
        {
            return bRes;
        }
        E_FightPartyKind fightPartyKind = m_PlayerFighter.FightPartyKind;
        E_FightPartyKind enemyPartyKind = FindEnemyPartyKind(fightPartyKind);
        COneSkillData skillData = new COneSkillData();
        if (!advSettingInfo.UseOnDie)
        {
            return bRes;
        }
        if (advSettingInfo.ID_OnDie.EIDKind == E_IDKind.None)
        {
            return bRes;
        }
        if (advSettingInfo.ID_OnDie.ID == 0)
        {
            return bRes;
        }
        v2AtkerIdx = new Vector2(m_CurrentChooseFighter.Col, m_CurrentChooseFighter.Row);
        wSkillID = advSettingInfo.ID_OnDie.ID;
        // find die
        v2EmemyIdx = FindDied(fightPartyKind);
        if (v2EmemyIdx != Vector2.zero)
        {
            // if it is use skill
            if( advSettingInfo.ID_OnDie.EIDKind == E_IDKind.SKill )
            {
                // check skill task
                skillData = DataMgrs.SkillData.FindOne(advSettingInfo.ID_OnDie.ID);
                if (skillData.ID > 0)
                {
                    if (wSkillID == (ushort)ENormalAttackID.Protect || wSkillID == (ushort)ENormalAttackID.Switch)
                    {
                        v2EmemyIdx = v2AtkerIdx;
                    }
                    else if (skillData.TargetKind == (int)E_TargetType.Enemy)
                    {
                        v2EmemyIdx = FindEmemy(enemyPartyKind);
                    }
                    if (!SkillUseCheck(wSkillID, v2AtkerIdx, v2EmemyIdx))
                    {
                        return bRes;
                    }
                    bRes = SetCurrentFightChoose(wSkillID);
                }
            }
            // if it is user item
            else if (advSettingInfo.ID_OnDie.EIDKind == E_IDKind.Item )
            {
                bRes = AutoUseItemInFight(wSkillID);
            }
        }
        if (bRes)
        {
            AutoSetTarget2((byte)v2EmemyIdx.x, (byte)v2EmemyIdx.y);
        }
        return bRes;
    }

    // use item
    private bool AutoUseItemInFight(ushort wItemID)
    {
        bool bRes = false;
        if (wItemID == 0)
        {
            return bRes;
        }
        COneItemData itemData = DataMgrs.ItemData.GetOneItem(wItemID);
        if (itemData.ID == 0)
        {
            return bRes;
        }
        if (WL.GameManager == null)
        {
            return bRes;
        }
        if (WL.GameManager.HumManage == null)
        {
            return bRes;
        }
        if (WL.GameManager.ThingManage == null)
        {
            return bRes;
        }
        Cplayer player = WL.InGamePlayer;
        if (player == null)
        {
            return bRes;
        }
        for (int i = 1; i <= 50; i++)
        {
            if (player.Thing[i].ID != wItemID)
            {
                continue;
            }
            if (player.Thing[i].Quant == 0)
            {
                continue;
            }
            if (WL.GameManager.ThingManage.IsClientLockCheck(i, false, 0) == 0
                && WL.GameManager.ThingManage.ThingIsIdle(i))
            {
                SetCurrentUseItem(i, wItemID);
                bRes = true;
                break;
            }
        }
        return bRes;
    }

    /// <summary>
    /// Decides whether the chooser may use wSkillID from cell v2HitIdx on cell BehitIdx. The skill
    /// must exist, the acting unit must be on the grid, and the chooser's kind must own the skill:
    /// Players through CheckOwnSkill with the Player setting, FollowNpc through the pet setting for
    /// the player's GoFightNpc. Protect and Switch need no ownership check. Any other kind is
    /// refused.
    /// </summary>
    private bool SkillUseCheck(ushort wSkillID, Vector2 v2HitIdx, Vector2 BehitIdx)
    {
        bool bRes = false;
        int iNpcIdx = -1;
        if (m_CurrentChooseFighter == null)
        {
            return bRes;
        }
        if (wSkillID == 0)
        {
            return bRes;
        }
        COneSkillData skillData = DataMgrs.SkillData.FindOne(wSkillID);
        if (skillData.ID == 0)
        {
            return bRes;
        }
        Cplayer player = WL.InGamePlayer;
        if (player == null)
        {
            return bRes;
        }
        E_AtkM eAtkM = (E_AtkM)skillData.FightWay;
        E_TargetType eTargetKind = (E_TargetType)skillData.TargetKind;
        CFightUnit myUnit = GetFighter((byte)v2HitIdx.x, (byte)v2HitIdx.y);
        if (myUnit == null)
        {
            return bRes;
        }
        // Ownership is judged by the current chooser's kind, not by the unit at v2HitIdx.
        E_HumKind eHumKind = WL.GameManager.FightManage.GetFighterHumKind(m_CurrentChooseFighter.Col, m_CurrentChooseFighter.Row);
        if (eHumKind == E_HumKind.Players)
        {
            if (wSkillID == (ushort)ENormalAttackID.Protect)
            {
                bRes = true;
            }
            else if (wSkillID == (ushort)ENormalAttackID.Switch)
            {
                bRes = true;
            }
            else if (!player.CheckOwnSkill(E_AdvSettingKind.Player, wSkillID, false))
            {
                return bRes;
            }
        }
        else if (eHumKind == E_HumKind.FollowNpc)
        {
            if( player.GoFightNpc != null)
            {
                iNpcIdx = player.GoFightNpc.Index;
                if (wSkillID == (ushort)ENormalAttackID.Protect)
                {
                    bRes = true;
                }
                else if (wSkillID == (ushort)ENormalAttackID.Switch)
                {
                    bRes = true;
                }
                else if (!player.CheckOwnSkill(E_AdvSettingKind.Pet, wSkillID, iNpcIdx, false))
                {
                    return bRes;
                }
            }
            else
            {
                return bRes;
            }
        }
        else
        {
            return bRes;
        }
        // The target cell must hold a unit.
        CFightUnit ememyUnit = GetFighter((byte)BehitIdx.x, (byte)BehitIdx.y);
        if (ememyUnit == null)
        {
            return bRes;
        }

        // check can attack
        if (myUnit.FaintStatus == 178
            || myUnit.Faint2Status == 178)
        {
            if ( eAtkM != E_AtkM.ja && eAtkM != E_AtkM.am && eAtkM != E_AtkM.def
                && eAtkM != E_AtkM.Catch && eAtkM != E_AtkM.Esc && eAtkM != E_AtkM.Item && eAtkM != E_AtkM.RState)
            {
                return bRes;
            }
        }

        // Me skills must target the caster's own cell; OnlyPartner skills must not.
        if (eTargetKind == E_TargetType.Me && v2HitIdx != BehitIdx)
        {
            return bRes;
        }
        if (eTargetKind == E_TargetType.OnlyPartner && v2HitIdx == BehitIdx)
        {
            return bRes;
        }
        // Refused when the same skill ID already sits in one of the target's state slots 1 to 5.
        for (int i = 1; i <= 5; ++i)
        {
            if (ememyUnit.StateSkillID[i] == wSkillID)
            {
                return bRes;
            }
        }
        bRes = true;
        return bRes;
    }

    /// <summary>
    /// Fills tmpIndex with the 1-based columns to scan for a party: Left gives 1 then 2, Right
    /// gives 4 then 3, and None leaves it empty, so the finders return Vector2.zero.
    /// </summary>
    private void SetSearchIndex(E_FightPartyKind eFightPartyKind, ref List<int> tmpIndex)
    {
        if( tmpIndex == null )
        {
            return;
        }
        tmpIndex.Clear();
        if (eFightPartyKind == E_FightPartyKind.Left)
        {
            tmpIndex.Add(1);
            tmpIndex.Add(2);
        }
        else if (eFightPartyKind == E_FightPartyKind.Right)
        {
            tmpIndex.Add(4);
            tmpIndex.Add(3);
        }
    }
    /// <summary>
    /// Finds a living, present, not-flown-out unit with a nonzero PID on the given side. The break
    /// leaves only the row loop, so each column's first match overwrites the previous one: for Left
    /// a match in column 2 wins over column 1, and for Right column 3 wins over column 4.
    /// </summary>
    private Vector2 FindEmemy(E_FightPartyKind eFightPartyKind)
    {
        Vector2 v2Emeny = Vector2.zero;
        COneFighterInfo fighteInfo = null;
        CFightUnit fighter = null;
        List<int> tmpIndex = new List<int>();
        SetSearchIndex(eFightPartyKind, ref tmpIndex);
        for (int iIdx = 0; iIdx < tmpIndex.Count;++iIdx )
        {
            for (int iNext = 1; iNext <= 4; ++iNext )
            {
                // Fighter data comes from the fight manager; the grid unit is then looked up by
                // that data's own Col and Row.
                fighteInfo = WL.GameManager.FightManage.GetFighterInfo((byte)tmpIndex[iIdx], (byte)(iNext));
                if(fighteInfo == null )
                {
                    continue;
                }
                if( fighteInfo.PID == 0 )
                {
                    continue;
                }
                if( fighteInfo.HP <= 0 )
                {
                    continue;
                }
                fighter = GetFighter(fighteInfo.Col, fighteInfo.Row);
                if( fighter == null )
                {
                    continue;
                }
                if( fighter.IsFlyOut )
                {
                    continue;
                }
                v2Emeny = new Vector2(tmpIndex[iIdx], iNext);
                break;
            }
        }
        tmpIndex = null;
        return v2Emeny;
    }

    /// <summary>
    /// Highest-HP living unit on the side. A replacement needs strictly more HP, so ties keep the
    /// first found in scan order (columns from SetSearchIndex, rows 1 to 4). For example, on the
    /// Right, 500 HP at (4,1) and 500 at (3,2) keep (4,1). For a skill rule, units already carrying
    /// that skill ID in a state slot are passed over.
    /// </summary>
    private Vector2 FindMaxHP(E_FightPartyKind eFightPartyKind, rAutoPlaySkillInfo autoPlaySkillInfo)
    {
        Vector2 v2Emeny = Vector2.zero;
        COneFighterInfo fighteInfo = null;
        CFightUnit fighter = null;
        List<int> tmpIndex = new List<int>();
        int iMaxHP = 0;
        bool bIsUse = false;
        SetSearchIndex(eFightPartyKind, ref tmpIndex);
        for (int iIdx = 0; iIdx < tmpIndex.Count; ++iIdx)
        {
            for (int iNext = 1; iNext <= 4; ++iNext)
            {
                bIsUse = false;
                fighteInfo = WL.GameManager.FightManage.GetFighterInfo((byte)tmpIndex[iIdx], (byte)(iNext));
                if (fighteInfo == null)
                {
                    continue;
                }
                if (fighteInfo.PID == 0)
                {
                    continue;
                }
                if (fighteInfo.HP <= 0)
                {
                    continue;
                }
                if ( iMaxHP >= fighteInfo.HP )
                {
                    continue;
                }
                // check been skill use 
                if( autoPlaySkillInfo.EIDKind == E_IDKind.SKill )
                {
                    // The state-slot filter applies only when the grid unit exists and has not
                    // flown out; otherwise the unit can still be picked.
                    fighter = GetFighter((byte)tmpIndex[iIdx], (byte)iNext);
                    if( fighter != null && !fighter.IsFlyOut)
                    {
                        for (int i = 1; i <= 5; ++i)
                        {
                            if (autoPlaySkillInfo.ID == fighter.StateSkillID[i])
                            {
                                bIsUse = true;
                                break;
                            }
                        }
                    }
                    if( bIsUse )
                    {
                        continue;
                    }
                }
                iMaxHP = fighteInfo.HP;
                v2Emeny = new Vector2(tmpIndex[iIdx], iNext);
            }
        }
        tmpIndex = null;
        return v2Emeny;
    }

    /// <summary>
    /// Lowest-HP living unit on the side, with the same scan order, strict comparison and
    /// state-slot filter as FindMaxHP. For example, 80 HP at (1,2) and 80 at (2,1) on the Left keep
    /// (1,2).
    /// </summary>
    private Vector2 FindLowHP(E_FightPartyKind eFightPartyKind, rAutoPlaySkillInfo autoPlaySkillInfo)
    {
        Vector2 v2Emeny = Vector2.zero;
        COneFighterInfo fighteInfo = null;
        CFightUnit fighter = null;
        List<int> tmpIndex = new List<int>();
        // Starting at int.MaxValue lets the first living unit always be taken.
        int iMinHP = int.MaxValue;
        bool bIsUse = false;
        SetSearchIndex(eFightPartyKind, ref tmpIndex);
        for (int iIdx = 0; iIdx < tmpIndex.Count; ++iIdx)
        {
            for (int iNext = 1; iNext <= 4; ++iNext)
            {
                bIsUse = false;
                fighteInfo = WL.GameManager.FightManage.GetFighterInfo((byte)tmpIndex[iIdx], (byte)(iNext));
                if (fighteInfo == null)
                {
                    continue;
                }
                if (fighteInfo.PID == 0)
                {
                    continue;
                }
                if (fighteInfo.HP <= 0)
                {
                    continue;
                }
                if (iMinHP <= fighteInfo.HP)
                {
                    continue;
                }
                // check been skill use 
                if (autoPlaySkillInfo.EIDKind == E_IDKind.SKill)
                {
                    fighter = GetFighter((byte)tmpIndex[iIdx], (byte)iNext);
                    if (fighter != null && !fighter.IsFlyOut)
                    {
                        for (int i = 1; i <= 5; ++i)
                        {
                            if (autoPlaySkillInfo.ID == fighter.StateSkillID[i])
                            {
                                bIsUse = true;
                                break;
                            }
                        }
                    }
                    if (bIsUse)
                    {
                        continue;
                    }
                }
                iMinHP = fighteInfo.HP;
                v2Emeny = new Vector2(tmpIndex[iIdx], iNext);
            }
        }
        tmpIndex = null;
        return v2Emeny;
    }

    // find less sp one
    private Vector2 FindLowSP(E_FightPartyKind eFightPartyKind, rAutoPlaySkillInfo autoPlaySkillInfo)
    {
        Vector2 v2Emeny = Vector2.zero;
        COneFighterInfo fighteInfo = null;
        CFightUnit fighter = null;
        List<int> tmpIndex = new List<int>();
        int iMinSP = int.MaxValue;
        bool bIsUse = false;
        SetSearchIndex(eFightPartyKind, ref tmpIndex);
        for (int iIdx = 0; iIdx < tmpIndex.Count; ++iIdx)
        {
            for (int iNext = 1; iNext <= 4; ++iNext)
            {
                bIsUse = false;
                fighteInfo = WL.GameManager.FightManage.GetFighterInfo((byte)tmpIndex[iIdx], (byte)(iNext));
                if (fighteInfo == null)
                {
                    continue;
                }
                if (fighteInfo.PID == 0)
                {
                    continue;
                }
                if (fighteInfo.HP <= 0)
                {
                    continue;
                }
                if (iMinSP <= fighteInfo.SP)
                {
                    continue;
                }
                if( fighteInfo.SP > fighteInfo.MaxSP )
                {
                    continue;
                }
                // check skill use 
                if (autoPlaySkillInfo.EIDKind == E_IDKind.SKill)
                {
                    fighter = GetFighter((byte)tmpIndex[iIdx], (byte)iNext);
                    if (fighter != null && !fighter.IsFlyOut)
                    {
                        for (int i = 1; i <= 5; ++i)
                        {
                            if (autoPlaySkillInfo.ID == fighter.StateSkillID[i])
                            {
                                bIsUse = true;
                                break;
                            }
                        }
                        if( !bIsUse && autoPlaySkillInfo.ID == 15075 && CurrentChooseFighter == fighter )
                        {
                            bIsUse = true;
                        }
                        if (bIsUse)
                        {
                            continue;
                        }
                    }
                    
                }
                iMinSP = fighteInfo.SP;
                v2Emeny = new Vector2(tmpIndex[iIdx], iNext);
            }
        }
        tmpIndex = null;
        return v2Emeny;
    }

    /// <summary>
    /// A fallen unit (HP 0 or below, nonzero PID) that is still on the grid and has not flown out.
    /// The same column-overwrite order as FindEmemy applies.
    /// </summary>
    private Vector2 FindDied(E_FightPartyKind eFightPartyKind)
    {
        Vector2 v2Emeny = Vector2.zero;
        COneFighterInfo fighteInfo = null;
        CFightUnit fighter = null;
        List<int> tmpIndex = new List<int>();
        SetSearchIndex(eFightPartyKind, ref tmpIndex);
        for (int iIdx = 0; iIdx < tmpIndex.Count; ++iIdx)
        {
            for (int iNext = 1; iNext <= 4; ++iNext)
            {
                fighteInfo = WL.GameManager.FightManage.GetFighterInfo((byte)tmpIndex[iIdx], (byte)(iNext));
                if (fighteInfo == null)
                {
                    continue;
                }
                if (fighteInfo.PID == 0)
                {
                    continue;
                }
                if (fighteInfo.HP > 0)
                {
                    continue;
                }
                fighter = GetFighter(fighteInfo.Col, fighteInfo.Row);
                if (fighter == null)
                {
                    continue;
                }
                if (fighter.IsFlyOut)
                {
                    continue;
                }
                v2Emeny = new Vector2(tmpIndex[iIdx], iNext);
                break;
            }
        }
        tmpIndex = null;
        return v2Emeny;
    }
    /// <summary>
    /// Target for an auto-play skill. Protect and Switch aim at the chooser; EToWho Player or
    /// FollowNpc is resolved by the chooser unit's own FindCastTarget; anything else picks the
    /// first living enemy. An unknown skill gives Vector2.zero, which callers treat as no target.
    /// </summary>
    private Vector2 FindCastTarget(ushort wSkillID, E_ToWho eToWho)
    {
        Vector2 v2Target = Vector2.zero;
        if (m_CurrentChooseFighter == null)
        {
            return v2Target;
        }
        COneSkillData skillData = DataMgrs.SkillData.FindOne(wSkillID);
        if (skillData.ID == 0)
        {
            return v2Target;
        }
        Vector2 v2Atk = new Vector2(m_CurrentChooseFighter.Col, m_CurrentChooseFighter.Row);
        v2Target = v2Atk;
        E_FightPartyKind ePartyKind = m_CurrentChooseFighter.FightPartyKind;
        E_FightPartyKind eEnemyPartyKind = FindEnemyPartyKind(ePartyKind);
        // special case 
        if (wSkillID == (ushort)ENormalAttackID.Protect || wSkillID == (ushort)ENormalAttackID.Switch)
        {
            v2Target = v2Atk;
        }
        else if (eToWho == E_ToWho.Player || eToWho == E_ToWho.FollowNpc)
        {
            v2Target = m_CurrentChooseFighter.FindCastTarget(eToWho);
        }
        else
        {
            v2Target = FindEmemy(eEnemyPartyKind);
        }
        return v2Target;
    }
    /// <summary>
    /// Default target: row 1 of column 3 for a chooser in columns 1-2, or row 1 of column 1 for one
    /// in columns 3-4. AutoSetTarget(col, row) replaces it when that cell is empty or dead.
    /// </summary>
    private void AutoSetTarget()
    {
        int targetCol = 3;
        if (m_CurrentChooseFighter.Col > 2) 
        {
            targetCol = 1;
        }
        AutoSetTarget((byte)targetCol, 1);
    }
    /// <summary>
    /// Sends the current choice at (byTargetCol, byTargetRow), or, when that cell is empty or dead,
    /// at a living unit on the same side. The break leaves only the row loop, so the replacement is
    /// the lowest living row of the last column in that side's range that has one. For example,
    /// with (3,1) dead, (3,2) alive and (4,1) alive, the result is (4,1).
    /// </summary>
    private void AutoSetTarget(byte byTargetCol, byte byTargetRow)
    {
        if(m_FightPool[byTargetCol-1, byTargetRow-1] == null || m_FightPool[byTargetCol - 1, byTargetRow - 1].IsDead )
        {
            int thatColm = 0;
            if( byTargetCol > 2 )
            {
                thatColm = 2;
            }
            int endColm = byTargetCol > 2 ? 3 : 1;  // left col : 0-1   right col: 2-3  end colm:  left : 1  || right : 3
            for (int iCol = thatColm; iCol <= endColm; ++iCol)
            {
                for (int iRow = 0; iRow < C_MaxRow; ++iRow)
                {
                    if (m_FightPool[iCol, iRow] == null)
                    {
                        continue;
                    }
                    if (m_FightPool[iCol, iRow].IsDead)
                    {
                        continue;
                    }
                    byTargetCol = (byte)(iCol + 1);
                    byTargetRow = (byte)(iRow + 1);
                    break;
                }
            }
        }
        
        HideChoosePanel();
        SetTarget(byTargetCol, byTargetRow);
        
    }

    /// <summary>
    /// Hides the panel and sends the target as given. It always returns false, and callers do not
    /// use the value.
    /// </summary>
    private bool AutoSetTarget2(byte byTargetCol, byte byTargetRow)
    {
        bool bRes = false;
        HideChoosePanel();
        SetTarget(byTargetCol, byTargetRow);
        return bRes;
    }

    /// <summary>
    /// Checks wSkillID for the current fighter and records it as the fighter's SkillAttack. Returns
    /// false with a short message when the weapon kind cannot use it, a required item is missing,
    /// or SP is too low. On success, arrows for the skill's target kind appear and the panel hides,
    /// leaving SetTarget to send the order. GeneralAttack and 0 skip the weapon check.
    /// </summary>
    public bool SetCurrentFightChoose(ushort wSkillID)
    {
        if (m_CurrentChooseFighter == null)
        {
            return false;
        }

        if (wSkillID != (ushort)ENormalAttackID.GeneralAttack && wSkillID > 0)
        {
            ushort wWeaponID = 0;
            COneSkillData skillData = DataMgrs.SkillData.FindOne(wSkillID);
            if (skillData.ID == 0)
            {
                return false;
            }

            //Check if you have the weapon to use, if not this will halt the command
            byte uchRemain = 0;
            // NPCID 0 is the player's own unit, which uses the player's weapon; other units use
            // the follower NPC's weapon. With neither, the weapon ID stays 0.
            if (m_CurrentChooseFighter.NPCID == 0)
            {
                wWeaponID = WL.InGamePlayer.Equip[(int)E_Place.weapon].ID;
                uchRemain = WL.InGamePlayer.Equip[(int)E_Place.weapon].Damage;
            }
            else if (WL.InGamePlayer.GoFightNpc != null)
            {
                wWeaponID = WL.InGamePlayer.GoFightNpc.Equips[(int)E_Place.weapon].ID;
                uchRemain = WL.InGamePlayer.GoFightNpc.Equips[(int)E_Place.weapon].Damage;
            }

            COneItemData WeaponItem = DataMgrs.ItemData.GetOneItem(wWeaponID);
            // A weapon whose Damage is 250 or more is checked as kind 0 instead of its own kind.
            byte tempEquipKind = uchRemain >= 250 ? (byte)0 : WeaponItem.Kind;
            if (!gGameRuleFunc.CheckSpecSkill((E_WeaponKind)tempEquipKind, wSkillID))
            {
                AC_shortMsgForm.showMsg(string.Format("所持武器不适合使用{0:S}技能", skillData.Name), 2f);
                return false;
            }

        }
       
        #region Different types of talents need to have the specified LiuLi to use
        // Four skill IDs each need one of three listed bag items, tried in order. FindIDX
        // returning 0 means not found, and the skill is refused only when all three are missing.
        byte bLiuliIndex = 0;
        switch (wSkillID)
        {
            case 17018: //雷光击 LiuliType : 32
                bLiuliIndex = WL.GameManager.ThingManage.FindIDX(33040, false);//大地琉璃
                if (bLiuliIndex == 0)
                {
                    bLiuliIndex = WL.GameManager.ThingManage.FindIDX(33047, false);//大地琉璃(究极)
                }
                if (bLiuliIndex == 0)
                {
                    bLiuliIndex = WL.GameManager.ThingManage.FindIDX(33057, false);//地属构件 
                }
                if (bLiuliIndex == 0)
                {
                    AC_shortMsgForm.showMsg("没有地琉璃无法使用该特技", 1.2f);
                    return false;
                }
                break;
            case 17011: //【水琉璃】渐破击 LiuliType : 31
                bLiuliIndex = WL.GameManager.ThingManage.FindIDX(33041, false);//水琉璃
                if (bLiuliIndex == 0)
                {
                    bLiuliIndex = WL.GameManager.ThingManage.FindIDX(33048, false);//水琉璃(究极)
                }
                if (bLiuliIndex == 0)
                {
                    bLiuliIndex = WL.GameManager.ThingManage.FindIDX(33058, false);//水属构件
                }
                if (bLiuliIndex == 0)
                {
                    AC_shortMsgForm.showMsg("没有水琉璃无法使用该特技", 1.2f);
                    return false;
                }
                break;

            case 17019: //【火琉璃】苍牙斩 LiuliType : 33
                bLiuliIndex = WL.GameManager.ThingManage.FindIDX(33042, false);//火琉璃
                if (bLiuliIndex == 0)
                {
                    bLiuliIndex = WL.GameManager.ThingManage.FindIDX(33049, false);//火琉璃(究极)
                }
                if (bLiuliIndex == 0)
                {
                    bLiuliIndex = WL.GameManager.ThingManage.FindIDX(33059, false);//火属构件
                }
                if (bLiuliIndex == 0)
                {
                    AC_shortMsgForm.showMsg("没有火琉璃无法使用该特技", 1.2f);
                    return false;
                }
                break;

            case 17013: //【风琉璃】迅电击 LiuliType : 34
                bLiuliIndex = WL.GameManager.ThingManage.FindIDX(33043, false);//风琉璃
                if (bLiuliIndex == 0)
                {
                    bLiuliIndex = WL.GameManager.ThingManage.FindIDX(33050, false);//风琉璃(究极)
                }
                if (bLiuliIndex == 0)
                {
                    bLiuliIndex = WL.GameManager.ThingManage.FindIDX(33060, false);//风属构件
                }
                if (bLiuliIndex == 0)
                {
                    AC_shortMsgForm.showMsg("没有风琉璃无法使用该特技", 1.2f);
                    return false;
                }
                break;
        }
        #endregion

        E_HumKind eHumKind = WL.GameManager.FightManage.GetFighterHumKind(m_CurrentChooseFighter.Col, m_CurrentChooseFighter.Row);
        // SP is checked for every kind except Divide, against the skill's ReduceSP.
        if (eHumKind != E_HumKind.Divide)
        {
            COneSkillData skillData = DataMgrs.SkillData.FindOne(wSkillID);
            int fighterSp = WL.GameManager.FightManage.GetFighterAttr(m_CurrentChooseFighter.Col, m_CurrentChooseFighter.Row, E_AttrKind.Sp);
            if (fighterSp < skillData.ReduceSP)
            {
                AC_shortMsgForm.showMsg("Sp不足无法使用", 1.2f);
                return false;
            }
        }
        if (m_CurrentChooseFighter != null)
        {
            m_CurrentChooseFighter.ChooseSkillID = wSkillID;
            // ChooseSkillID is written even for ID 0, but DoChoose(SkillAttack) happens only for a
            // nonzero ID.
            if (wSkillID > 0)
            {
                m_CurrentChooseFighter.DoChoose(E_FightChoose.SkillAttack);
            }
        }

        // !! Continue follow next step choosing process
        ShowTargetArrow();
        HideChoosePanel();
        return true;
    }
    /// <summary>
    /// Final step for every targeted action. It checks the target against the chosen action, sends
    /// the order through FightManage, and moves on with ShowChoosePanel. Nothing happens once the
    /// countdown has reached 0, and an empty cell only shows a short message. Columns 1-2 and 3-4
    /// are the two sides throughout.
    /// </summary>
    public void SetTarget(byte byTargetCol, byte byTargetRow)
    {
        if (WL.GameManager.FightManage.CountDownTime <= 0)
        {
            return;
        }
        if (m_FightPool[byTargetCol - 1, byTargetRow - 1] == null)
        {
            AC_shortMsgForm.showMsg("无法对该目标使用", 1.2f);
            return;
        }
        // attack
        if (m_CurrentChooseFighter != null)
        {
            ushort wSkillID = 0;
            // if target is enemy
            if (m_CurrentChooseFighter.IsChoosed)
            {
                if (m_CurrentChooseFighter.LastChoose == E_FightChoose.SkillAttack)
                {
                    wSkillID = m_CurrentChooseFighter.ChooseSkillID;
                }
                if (m_CurrentChooseFighter.LastChoose == E_FightChoose.Grab)
                {
                    wSkillID = (ushort)ENormalAttackID.Grab;
                }
                // if to use item
                if( m_CurrentChooseFighter.ChooseItemIdx > 0 && m_CurrentChooseFighter.ChooseItemId > 0 )
                {
                    wSkillID = m_CurrentChooseFighter.ItemSkillID;
                }
            }
            if (wSkillID == 0)
            {
                // A normal attack needs a living target on the other side; a chooser in column 2,
                // for example, may hit only columns 3 and 4. The target is remembered for the
                // repeat button.
                if( m_FightPool[byTargetCol - 1, byTargetRow - 1].IsDead )
				{
					AC_shortMsgForm.showMsg("不能对倒地的人做出攻击", 1.2f);
					return;
				}
                // general attack
                if( m_CurrentChooseFighter.Col <= 2 && byTargetCol <= 2 )
                {
                    AC_shortMsgForm.showMsg("不可对我方进行攻击", 1.2f);
                    return;
                }
                if ( m_CurrentChooseFighter.Col > 2 && byTargetCol > 2 )
                {
                    AC_shortMsgForm.showMsg("不可对我方进行攻击", 1.2f);
                    return;
                }
                m_CurrentChooseFighter.LastChooseCol = byTargetCol;
                m_CurrentChooseFighter.LastChooseRow = byTargetRow;
            }
            else
            {
                COneSkillData skillData = DataMgrs.SkillData.FindOne(wSkillID);
                
                // Dead targets are allowed only for FightWay 8 or 21. FightWay 8 accepts nothing
                // but dead targets, while 21 accepts both.
                if(m_FightPool[byTargetCol-1, byTargetRow-1].IsDead && skillData.FightWay != 8 && skillData.FightWay != 21)
                {
                    AC_shortMsgForm.showMsg("不能对倒地的人做出攻击", 1.2f);
                    return;
                }
                if(!m_FightPool[byTargetCol-1, byTargetRow-1].IsDead && skillData.FightWay == 8)
                {
                    AC_shortMsgForm.showMsg("无法对该目标使用", 1.2f);
                    return;
                }
                // check sp
                int fighterSp = WL.GameManager.FightManage.GetFighterAttr(m_CurrentChooseFighter.Col, m_CurrentChooseFighter.Row, E_AttrKind.Sp);
                if (fighterSp < skillData.ReduceSP)
                {
                    AC_shortMsgForm.showMsg("Sp不足无法使用", 1.2f);
                    return;
                }
                // Partner: same side, own cell included. Enemy: other side. Me: own cell only.
                // Else: any cell but the own one. OnlyPartner: same side but not the own cell.
                // Other target kinds pass without a check.
                switch ((E_TargetType)skillData.TargetKind)
                {
                    case E_TargetType.Partner:
                        if ((m_CurrentChooseFighter.Col <= 2 && byTargetCol > 2)
                            || (m_CurrentChooseFighter.Col > 2 && byTargetCol <= 2))
                        {
                            AC_shortMsgForm.showMsg("不可对敌方施展", 1.2f);
                            return;
                        }
                        break;
                    case E_TargetType.Enemy:
                        if ((m_CurrentChooseFighter.Col <= 2 && byTargetCol <= 2)
                            || (m_CurrentChooseFighter.Col > 2 && byTargetCol > 2))
                        {
                            AC_shortMsgForm.showMsg("不可对我方进行攻击", 1.2f);
                            return;
                        }
                        break;
                    case E_TargetType.Me:
                        if (m_CurrentChooseFighter.Col != byTargetCol || m_CurrentChooseFighter.Row != byTargetRow)
                        {
                            AC_shortMsgForm.showMsg("只能对自己施展", 1.2f);
                            return;
                        }
                        break;
                    case E_TargetType.Else:
                        if (m_CurrentChooseFighter.Col == byTargetCol && m_CurrentChooseFighter.Row == byTargetRow)
                        {
                            AC_shortMsgForm.showMsg("无法对该目标使用", 1.2f);
                            return;
                        }
                        break;
                    case E_TargetType.OnlyPartner:
                        if ((m_CurrentChooseFighter.Col <= 2 && byTargetCol > 2)
                            || (m_CurrentChooseFighter.Col > 2 && byTargetCol <= 2))
                        {
                            AC_shortMsgForm.showMsg("无法对该目标使用", 1.2f);
                            return;
                        }
                        if (m_CurrentChooseFighter.Col == byTargetCol && m_CurrentChooseFighter.Row == byTargetRow)
                        {
                            AC_shortMsgForm.showMsg("无法对该目标使用", 1.2f);
                            return;
                        }
                        break;
                }
                // add self out qi attack
                if (m_CurrentChooseFighter.ChooseItemIdx == 0 || m_CurrentChooseFighter.ChooseItemId == 0)
                {
                    if (skillData.FightWay == (byte)E_AtkM.J1 || skillData.FightWay == (byte)E_AtkM.Cus1)
                    {
                        m_CurrentChooseFighter.LastChooseCol = byTargetCol;
                        m_CurrentChooseFighter.LastChooseRow = byTargetRow;
                    }
                }
            }

            // A pending item is sent with its slot, ID and source. Those fields are then cleared,
            // so the next order is not read as an item.
            if( m_CurrentChooseFighter.ChooseItemIdx > 0 && m_CurrentChooseFighter.ChooseItemId > 0 )
            {
                WL.GameManager.FightManage.SendUseItem(m_CurrentChooseFighter.Col, m_CurrentChooseFighter.Row, byTargetCol, byTargetRow, m_CurrentChooseFighter.ChooseItemIdx, m_CurrentChooseFighter.ChooseItemId, m_CurrentChooseFighter.byUseItemSource);
                // after send item , clear down
                m_CurrentChooseFighter.ChooseItemId = 0;
                m_CurrentChooseFighter.ChooseItemIdx = 0;
                m_CurrentChooseFighter.ItemSkillID = 0;
                m_CurrentChooseFighter.byUseItemSource = 0;
            }
            else
            {
                WL.GameManager.FightManage.SendAttack(m_CurrentChooseFighter.Col, m_CurrentChooseFighter.Row, byTargetCol, byTargetRow, wSkillID );

                // if nor set 
                if( !m_CurrentChooseFighter.IsChoosed )
                {
                    m_CurrentChooseFighter.DoChoose(E_FightChoose.NormalAttack);
                }
            }
        }
        // Arrows are removed and the panel moves to the next fighter; in auto fight this re-enters
        // AutoSetSkill.
        HideAllArrow();
        ShowChoosePanel();
    }

    /// <summary>
    /// Shows the skill info panel with a label naming the skill. ID 0 leaves the label empty but
    /// still shows the panel.
    /// </summary>
    private void ShowSkillInfo(ushort wSkillID)
    {
        if( m_Panel_SkillInfo == null )
        {
            return;
        }
        string skillName = string.Empty;
        if (wSkillID > 0 )
        {
            COneSkillData skillInfo = DataMgrs.SkillData.FindOne(wSkillID);
            skillName = string.Format("使用技能：{0:G}", skillInfo.Name.ToString());
        }
        if( m_Label_SkillName != null )
        {
            m_Label_SkillName.text = skillName;
        }
        g_Func.SetGOActive(m_Panel_SkillInfo, true);
    }
    private void HideSkillInfo()
    {
        if( m_Panel_SkillInfo == null )
        {
            return;
        }
        g_Func.SetGOActive(m_Panel_SkillInfo, false);
    }
    /// <summary>
    /// Undoes the current fighter's choice and any pending item, reactivates the choose panel where
    /// it already is, and clears the arrows.
    /// </summary>
    private void CancelCurrentChoose()
    {
        if( m_CurrentChooseFighter == null )
        {
            return;
        }
        m_CurrentChooseFighter.IsChoosed = false;
        m_CurrentChooseFighter.ChooseItemIdx = 0;
        m_CurrentChooseFighter.ChooseItemId = 0;
        m_CurrentChooseFighter.ItemSkillID = 0;
        m_CurrentChooseFighter.byUseItemSource = 0;
        g_Func.SetGOActive(m_ChoosePanel, true);
        HideAllArrow();
    }
    /// <summary>
    /// For the side containing byCol, hides the panel and calls RevFlee on every living unit that
    /// has not fled, resetting the choice of any unit with IsDef set first. For example, byCol 3
    /// covers indices 2-3.
    /// </summary>
    public void RevFlee(byte byCol)
    {
        HideChoosePanel();
        int thatColm = 0;
        if (byCol > 2)
        {
            thatColm = 2;
        }
        int endColm = byCol > 2 ? 3 : 1;  // left col : 0-1   right col: 2-3  end colm:  left : 1  || right : 3
        for (int iCol = thatColm; iCol <= endColm; ++iCol)
        {
            for (int iRow = 0; iRow < C_MaxRow; ++iRow)
            {
                if (m_FightPool[iCol, iRow] == null)
                {
                    continue;
                }
                if (m_FightPool[iCol, iRow].IsDead)
                {
                    continue;
                }
                if (m_FightPool[iCol, iRow].IsFlee)
                {
                    continue;
                }
                if (m_FightPool[iCol, iRow].IsDef)
                {
                    m_FightPool[iCol, iRow].ResetChoose();
                }
                m_FightPool[iCol, iRow].RevFlee();
            }
        }
    }
    /// <summary>
    /// Marks valid targets for the current choice. The friend and enemy column ranges follow the
    /// chooser's side: a chooser in column 3 has friends at indices 2-3 and enemies at 0-1. ID 0 (a
    /// normal attack) offers living enemies only. For skills, FightWay 8 or 21 reverses the filter
    /// so only dead units stay touchable, and the skill's TargetKind chooses which columns get
    /// arrows; excluded units get SetTouch(false).
    /// </summary>
    public void ShowTargetArrow()
    {
        if (m_CurrentChooseFighter == null)
        {
            return;
        }
        // find player 
        int iNowCol = m_CurrentChooseFighter.Col;
        int eCol_Friend = iNowCol > 2 ? 2 : 0;
        int eCol_FriendEnd = iNowCol > 2 ? 3 : 1;
        int eCol_Enemy = iNowCol > 2 ? 0 : 2;
        int eCol_EnemyEnd = iNowCol > 2 ? 1 : 3;
        // find skill id
        ushort wCurrentChoose = GetCurrentChooseID();
        // The skill info panel is shown even for ID 0; HoverFightUnit uses its visibility as the
        // sign that targeting is in progress.
        ShowSkillInfo(wCurrentChoose);
        if (wCurrentChoose == 0)
        {
            for (int iCol = eCol_Enemy; iCol <= eCol_EnemyEnd; ++iCol)
            {
                for (int iRow = 0; iRow < C_MaxRow; ++iRow)
                {
                    if (m_FightPool[iCol, iRow] == null)
                    {
                        continue;
                    }
                    if( m_FightPool[iCol, iRow].IsDead )
                    {
                        m_FightPool[iCol, iRow].SetTouch(false);
                    }
                    else
                    {
                        m_FightPool[iCol, iRow].ShowArrow(true, true);
                    }
                }
            }
            return;
        }
        COneSkillData skillData = DataMgrs.SkillData.FindOne(wCurrentChoose);
        bool bIsReverse = false;
        if( skillData.FightWay == 8 || skillData.FightWay == 21 )
        {
            bIsReverse = true;
        }
        switch ((E_TargetType)skillData.TargetKind)
        {
            case E_TargetType.Partner:
                for (int iCol = eCol_Friend; iCol <= eCol_FriendEnd; ++iCol)
                {
                    for (int iRow = 0; iRow < C_MaxRow; ++iRow)
                    {
                        if (m_FightPool[iCol, iRow] == null)
                        {
                            continue;
                        }
                        // IsDead != bIsReverse picks out living units normally and dead ones when
                        // reversed.
                        if (m_FightPool[iCol, iRow].IsDead != bIsReverse)
                        {
                            m_FightPool[iCol, iRow].SetTouch(false);
                        }
                        else
                        {
                            m_FightPool[iCol, iRow].ShowArrow(true, false);
                        }
                    }
                }
                break;
            case E_TargetType.Enemy://  play attack to enemy or players
                for (int iCol = eCol_Enemy; iCol <= eCol_EnemyEnd; ++iCol)
                {
                    for (int iRow = 0; iRow < C_MaxRow; ++iRow)
                    {
                        if (m_FightPool[iCol, iRow] == null)
                        {
                            continue;
                        }
                        if (m_FightPool[iCol, iRow].IsDead != bIsReverse)
                        {
                            m_FightPool[iCol, iRow].SetTouch(false);
                        }
                        else
                        {
                            m_FightPool[iCol, iRow].ShowArrow(true, true);
                        }
                    }
                }
                break;
            case E_TargetType.Me:
                // Only the chooser is marked; this case leaves every other unit as it is.
                m_CurrentChooseFighter.ShowArrow(true, false);
                break;
            // Else: every unit on both sides except the chooser.
            case E_TargetType.Else:
                for (int iCol = 0; iCol < C_MaxColm; ++iCol)
                {
                    for (int iRow = 0; iRow < C_MaxRow; ++iRow)
                    {
                        if (m_FightPool[iCol, iRow] == null)
                        {
                            continue;
                        }
                        if (m_FightPool[iCol, iRow].IsDead != bIsReverse)
                        {
                            m_FightPool[iCol, iRow].SetTouch(false);
                        }
                        else if (iCol + 1 == m_CurrentChooseFighter.Col && iRow + 1 == m_CurrentChooseFighter.Row)
                        {
                            m_FightPool[iCol, iRow].SetTouch(false);
                        }
                        else
                        {
                            m_FightPool[iCol, iRow].ShowArrow(true, true);
                        }
                    }
                }
                break;
            case E_TargetType.OnlyPartner:
                for (int iCol = eCol_Friend; iCol <= eCol_FriendEnd; ++iCol)
                {
                    for (int iRow = 0; iRow < C_MaxRow; ++iRow)
                    {
                        if (m_FightPool[iCol, iRow] == null)
                        {
                            continue;
                        }
                        if (m_FightPool[iCol, iRow].IsDead != bIsReverse)
                        {
                            m_FightPool[iCol, iRow].SetTouch(false);
                        }
                        else if (iCol + 1 == m_CurrentChooseFighter.Col && iRow + 1 == m_CurrentChooseFighter.Row)
                        {
                            m_FightPool[iCol, iRow].SetTouch(false);
                        }
                        else
                        {
                            m_FightPool[iCol, iRow].ShowArrow(true, false);
                        }
                    }
                }
                break;
            // Both: every unit on both sides, the chooser included.
            case E_TargetType.Both:
                for (int iCol = 0; iCol < C_MaxColm; ++iCol)
                {
                    for (int iRow = 0; iRow < C_MaxRow; ++iRow)
                    {
                        if (m_FightPool[iCol, iRow] == null)
                        {
                            continue;
                        }
                        if (m_FightPool[iCol, iRow].IsDead != bIsReverse)
                        {
                            m_FightPool[iCol, iRow].SetTouch(false);
                        }
                        else
                        {
                            m_FightPool[iCol, iRow].ShowArrow(true, true);
                        }
                    }
                }
                break;
        }
    }
    /// <summary>
    /// Clears every arrow, restores touch on every unit, and hides the skill info and the yellow
    /// range marks, which also disarms a pending long press.
    /// </summary>
    public void HideAllArrow()
    {
        for (int iCol = 0; iCol < C_MaxColm; ++iCol)
        {
            for (int iRow = 0; iRow < C_MaxRow; ++iRow)
            {
                if (m_FightPool[iCol, iRow] == null)
                {
                    continue;
                }
                m_FightPool[iCol, iRow].ShowArrow(false, false);
                m_FightPool[iCol, iRow].SetTouch(true);
            }
        }
        HideSkillInfo();
        HideAllYellowArrow();
    }
    /// <summary>
    /// Moves the camera up to 12 units per frame toward m_OriCameraPos and ends the return once the
    /// positions are equal. MoveTowards never overshoots, so exact equality is reached.
    /// </summary>
    private void ReturningCamera()
    {
        if( !m_bIsReturnCamera )
        {
            return;
        }
        if( m_bIsReturnCamera 
            && FightCamera.transform.localPosition != m_OriCameraPos )
        {
            FightCamera.transform.localPosition = Vector3.MoveTowards(FightCamera.transform.localPosition, m_OriCameraPos, 2f * C_CameraSpeed);
        }
        if( FightCamera.transform.localPosition == m_OriCameraPos )
        {
            m_bIsReturnCamera = false;
        }
    }
    /// <summary>
    /// Only starts the return; ReturningCamera, called from Update, does the moving.
    /// </summary>
    public void ResetCameraPos()
    {
        m_bIsReturnCamera = true;
    }
    /// <summary>
    /// Moves the camera at most 6 units toward the target's x clamped to -240..240, the original y,
    /// and the original z plus 40 when IsPushCamera is set. It must be called repeatedly to arrive,
    /// and it cancels any return in progress. For example, a target x of 300 gives 240.
    /// </summary>
    public void MoveCameraToTarget(Vector3 target)
    {
        if( m_bIsReturnCamera )
        {
            m_bIsReturnCamera = false;
        }
        if( FightCamera != null )
        {
            float fPush = 0f;
            if(IsPushCamera)
            {
                fPush = 40f;
            }
            float fCamerX = target.x;
            if (fCamerX < (-240))
                fCamerX = -240;
            if (fCamerX > 240)
                fCamerX = 240;

            FightCamera.transform.localPosition = Vector3.MoveTowards(
                FightCamera.transform.localPosition, 
                new Vector3(fCamerX, m_OriCameraPos.y, m_OriCameraPos.z + fPush), 
                C_CameraSpeed);
        }
    }
    private void CancelAutoFight()
    {
        IsAutoFight = false;
    }
    /// <summary>
    /// Runs on every change of IsAutoFight. The cancel button is shown exactly while auto fight is
    /// on, and AutoSetSkill runs whichever way the flag changed.
    /// </summary>
    private void SetAutoFight()
    {
        if (m_Btn_CancelAutoFight != null)
        {
            g_Func.SetGOActive(m_Btn_CancelAutoFight.gameObject, IsAutoFight);
        }
        AutoSetSkill();
    }
    /// <summary>
    /// The exit-guest button asks the fight manager to send a flee.
    /// </summary>
    private void ExitGuest()
    {
        WL.GameManager.FightManage.SendFightFlee();
    }

    /// <summary>
    /// Empties one grid cell. With bDestroy the unit is cleared and passed to DestroyAndGC;
    /// otherwise it becomes m_FleeFighter, replacing any earlier one, so ClearFleeFighter can
    /// dispose of it later.
    /// </summary>
    public void ClearOneFighter(byte byCol, byte byRow, bool bDestroy)
    {
        if( m_FightPool[byCol - 1, byRow - 1] != null)
        {
            if (bDestroy)
            {
                m_FightPool[byCol - 1, byRow - 1].Clear();
                g_Func.DestroyAndGC(m_FightPool[byCol - 1, byRow - 1]);
            }
            else
            {
                m_FleeFighter = m_FightPool[byCol - 1, byRow - 1];
            }
            m_FightPool[byCol - 1, byRow - 1] = null;
        }
    }

    /// <summary>
    /// Clears the unit kept by ClearOneFighter and passes it to DestroyAndGC.
    /// </summary>
    public void ClearFleeFighter()
    {
        if( m_FleeFighter != null )
        {
            m_FleeFighter.Clear();
        }
        g_Func.DestroyAndGC(m_FleeFighter);
    }

    /// <summary>
    /// Ends the choosing phase: hides the countdown label, the choose panel, the arrows and every
    /// closable form. The label's active state is the guard, so Update's repeated calls do nothing
    /// after the first.
    /// </summary>
    public void HideAllOtherUI()
    {
        if (m_LabelCountDown.gameObject.activeSelf)
        {
            g_Func.SetGOActive(m_LabelCountDown.gameObject, false);
            HideChoosePanel();
            HideAllArrow();
            // also hide all other ui
            UIHandle.DisappearAllCanCloseForm();
        }
    }
    /// <summary>
    /// Registers bag slot itemIdx holding itemID as the current fighter's action. A skill-kind item
    /// uses its linked skill, which must exist in both the skill and the motion data, where
    /// MotionTotalPoint 0 counts as missing. Other items use UsePlayerItem for Player, Players and
    /// Divide, and UseNpcItem otherwise. The fighter is then marked as chosen, and the arrows
    /// follow that skill's target kind.
    /// </summary>
    public void SetCurrentUseItem(int itemIdx, int itemID, byte byUseItemSource = 0)
    {
        if( m_CurrentChooseFighter == null )
        {
            return;
        }
        m_CurrentChooseFighter.ChooseItemIdx = itemIdx;
        m_CurrentChooseFighter.ChooseItemId = itemID;
        m_CurrentChooseFighter.byUseItemSource = byUseItemSource;
        COneItemData itemData = DataMgrs.ItemData.GetOneItem(itemID);
        if( itemData.ID == 0 )
        {
            return;
        }
        ushort wSkillID = 0;
        if( itemData.Kind == (byte)E_ItemKind.Skill)
        {
            wSkillID = itemData.SkillLink;
            COneSkillData skillData = DataMgrs.SkillData.FindOne(wSkillID);
            if( skillData.ID == 0 )
            {
                AC_shortMsgForm.showMsg("找不到特技资料", 1.2f);
                return;
            }
            CH_TMotionInfo_RunTime motionData = DataMgrs.MotionData.FindOneData(wSkillID);
            if( motionData.MotionTotalPoint == 0 )
            {
                AC_shortMsgForm.showMsg("找不到特技档案", 1.2f);
                return;
            }
        }
        else
        {
            COneFighterInfo fighter = WL.GameManager.FightManage.GetFighterInfo(m_CurrentChooseFighter.Col, m_CurrentChooseFighter.Row);
            if (fighter.HumanKind == E_HumKind.Player || fighter.HumanKind == E_HumKind.Players || fighter.HumanKind == E_HumKind.Divide)
            {
                wSkillID = (ushort)ENormalAttackID.UsePlayerItem;
            }
            else
            {
                wSkillID = (ushort)ENormalAttackID.UseNpcItem;
            }
        }
        m_CurrentChooseFighter.ItemSkillID = wSkillID;
        // Setting IsChoosed lets GetCurrentChooseID return ItemSkillID, which ShowTargetArrow
        // below relies on.
        m_CurrentChooseFighter.IsChoosed = true;
        HideChoosePanel();
        ShowTargetArrow();
    }

    /// <summary>
    /// NPC ID of the current fighter; 0 both for the player's own unit and when nobody is choosing.
    /// </summary>
    public ushort GetFighterID()
    {
        if (m_CurrentChooseFighter != null)
        {
            return m_CurrentChooseFighter.NPCID;
        }
        return 0;
    }
    /// <summary>
    /// Marks the current fighter as done and moves to the next one.
    /// </summary>
    public void SendEquip()
    {
        if( m_CurrentChooseFighter != null )
        {
            m_CurrentChooseFighter.IsChoosed = true;
            ShowChoosePanel();
        }
    }

    /// <summary>
    /// Only hides the panel.
    /// </summary>
    public void SendChangeFighter()
    {
        
        HideChoosePanel();
    }

    /// <summary>
    /// Shakes this object for 0.1 s by 6 by 3 units scaled by the root's x scale; at scale 0.5 that
    /// is 3 by 1.5.
    /// </summary>
    public void ShakeFightScene()
    {
        float canvasScale = WL.GameRootObj.transform.localScale.x;
        iTween.ShakePosition(this.gameObject, new Vector3(6f, 3f) * canvasScale, 0.1f);
    }


    public void RefreshExitGuest()
    {
        g_Func.SetGOActive(m_Btn_ExitGuest.gameObject, WL.InGamePlayer.War_Style == E_WarType.War_Guest);
    }

    /// <summary>
    /// Uses the same five war types as LinkObj and OnClickItem.
    /// </summary>
    public void RefreshForbit()
    {
        if( m_Forbid_Item != null )
        {
            g_Func.SetGOActive(m_Forbid_Item, CFightManager.FFWarType == E_FWSType.FWS_SerWorldPK
                || CFightManager.FFWarType == E_FWSType.FWS_SerPKFakePlayer
                || CFightManager.FFWarType == E_FWSType.FWS_CooperatePK
                || CFightManager.FFWarType == E_FWSType.FWS_CooperatePKNpc
                || CFightManager.FFWarType == E_FWSType.FWS_CooperateEventFight);
        }
    }

    /// <summary>
    /// While targeting is in progress (skill info visible) and the hovered unit shows an arrow,
    /// highlights the area the current skill would hit and arms the long press, so releasing the
    /// mouse picks this unit. The range kind comes from SkillData.GetRange with the skill level of
    /// the player, or of the follower NPC when the chooser has an NPCID; a normal attack uses kind
    /// 0.
    /// </summary>
    public void HoverFightUnit(byte byCol, byte byRow)
    {
        if( WL.InGamePlayer == null )
        {
            return;
        }
        if( m_CurrentChooseFighter == null )
        {
            return;
        }
        if(m_Panel_SkillInfo == null )
        {
            return;
        }
        if(!m_Panel_SkillInfo.activeSelf)
        {
            return;
        }
        if( m_FightPool[byCol-1, byRow-1] != null && m_FightPool[byCol-1, byRow-1].IsShowArrow )
        {
            HideAllYellowArrow();
            ushort wSkillID = GetCurrentChooseID();
            byte byDistanceKind = 0;
            if (wSkillID != 0)
            {
                byte byLevel = 0;
                if (m_CurrentChooseFighter.NPCID > 0)
                {
                    if (WL.InGamePlayer.GoFightNpc != null)
                    {
                        byLevel = WL.InGamePlayer.GoFightNpc.GetSkillLv(wSkillID);
                    }
                }
                else
                {
                    byLevel = WL.InGamePlayer.GetSkillLv(wSkillID);
                }
                // A follower NPC that is missing leaves the level at 0 for the range lookup.
                byDistanceKind = DataMgrs.SkillData.GetRange(wSkillID, byLevel);
            }
            m_FightPool[byCol - 1, byRow - 1].ShowYellowArrow(true);
            m_bIsLongPress = true;
            m_byLongPressCol = byCol;
            m_byLongPressRow = byRow;
            int iNextCol, iNextRow;
            switch (byDistanceKind)
            {
                // Kind 0: only the hovered unit.
                case 0:
                    break;
                // Kind 1: neighbouring columns on the same row, kept within the hovered unit's
                // side. Hovering (2,3) marks only (1,3), because column 3 is on the other side.
                case 1:
                    for (iNextCol = -1; iNextCol <= 1; ++iNextCol)
                    {
                        if( iNextCol == 0 )
                        {
                            continue;
                        }
                        int iCol = byCol + iNextCol;
                        if( iCol <= 0 || iCol > 4 )
                        {
                            continue;
                        }
                        if( byCol <= 2 && iCol > 2 )
                        {
                            continue;
                        }
                        if ( byCol > 2 && iCol <= 2 )
                        {
                            continue;
                        }
                        if( m_FightPool[iCol-1, byRow-1] == null )
                        {
                            continue;
                        }
                        if( m_FightPool[iCol-1, byRow-1].IsDead )
                        {
                            continue;
                        }
                        m_FightPool[iCol - 1, byRow - 1].ShowYellowArrow(true);
                    }
                    break;
                // Kind 2: the same column, from the row above to the row below; the hovered unit
                // is marked again. Hovering (4,1) marks rows 1 and 2.
                case 2:
                    for (iNextRow = -1; iNextRow <= 1; ++iNextRow)
                    {
                        int iRow = byRow + iNextRow;
                        if (iRow <= 0 || iRow > 4)
                        {
                            continue;
                        }
                        if (m_FightPool[byCol - 1, iRow - 1] == null)
                        {
                            continue;
                        }
                        if (m_FightPool[byCol - 1, iRow - 1].IsDead)
                        {
                            continue;
                        }
                        m_FightPool[byCol - 1, iRow - 1].ShowYellowArrow(true);
                    }
                    break;
                // Kind 3: a cross made of the rows above and below plus the neighbouring column on
                // the same side.
                case 3:
                    for (iNextRow = -1; iNextRow <= 1; ++iNextRow)
                    {
                        if( iNextRow == 0 )
                        {
                            continue;
                        }
                        int iRow = byRow + iNextRow;
                        if (iRow <= 0 || iRow > 4)
                        {
                            continue;
                        }
                        if (m_FightPool[byCol - 1, iRow - 1] == null)
                        {
                            continue;
                        }
                        if (m_FightPool[byCol - 1, iRow - 1].IsDead)
                        {
                            continue;
                        }
                        m_FightPool[byCol - 1, iRow - 1].ShowYellowArrow(true);
                    }
                    for (iNextCol = -1; iNextCol <= 1; ++iNextCol)
                    {
                        if( iNextCol == 0 )
                        {
                            continue;
                        }
                        int iCol = byCol + iNextCol;
                        if( iCol <= 0 || iCol > 4 )
                        {
                            continue;
                        }
                        if( byCol <= 2 && iCol > 2 )
                        {
                            continue;
                        }
                        if ( byCol > 2 && iCol <= 2 )
                        {
                            continue;
                        }
                        if( m_FightPool[iCol-1, byRow-1] == null )
                        {
                            continue;
                        }
                        if( m_FightPool[iCol-1, byRow-1].IsDead )
                        {
                            continue;
                        }
                        m_FightPool[iCol - 1, byRow - 1].ShowYellowArrow(true);
                    }
                    break;
                // Kind 4: every other row of the hovered column.
                case 4:
                    for (iNextRow = 1; iNextRow <= 4; ++iNextRow)
                    {
                        if (iNextRow == byRow)
                        {
                            continue;
                        }
                        if (m_FightPool[byCol - 1, iNextRow - 1] == null)
                        {
                            continue;
                        }
                        if (m_FightPool[byCol - 1, iNextRow - 1].IsDead)
                        {
                            continue;
                        }
                        m_FightPool[byCol - 1, iNextRow - 1].ShowYellowArrow(true);
                    }
                    break;
                // Kind 5: only for hovered columns 2 or 3. Marks the outer column on the same side
                // (1 or 4) on the hovered row and the rows next to it; hovering (3,2) marks rows 1
                // to 3 of column 4.
                case 5:
                    if( byCol == 2 || byCol == 3 )
                    {
                        int iCol = byCol == 2 ? 1 : 4;
                        for (iNextRow = -1; iNextRow <= 1; ++iNextRow )
                        {
                            int iRow = byRow + iNextRow;
                            if (iRow <= 0 || iRow > 4)
                            {
                                continue;
                            }
                            if (m_FightPool[iCol - 1, iRow - 1] == null)
                            {
                                continue;
                            }
                            if (m_FightPool[iCol - 1, iRow - 1].IsDead)
                            {
                                continue;
                            }
                            m_FightPool[iCol - 1, iRow - 1].ShowYellowArrow(true);
                        }
                    }
                    break;
                // Kind 6: both columns of the hovered side over three rows centred on the hovered
                // row, minus the hovered cell. Hovering (1,1) marks (1,2), (2,1) and (2,2).
                case 6:
                    if( byCol <= 2 )
                    {
                        for (int iNextLCol = 1; iNextLCol <= 2; ++iNextLCol )
                        {
                            for (int iNextLRow = byRow - 1; iNextLRow <= byRow + 1; ++iNextLRow )
                            {
                                if( iNextLRow < 1 || iNextLRow > 4 )
                                {
                                    continue;
                                }
                                if( iNextLCol == byCol && iNextLRow == byRow )
                                {
                                    continue;
                                }
                                if (m_FightPool[iNextLCol - 1, iNextLRow - 1] == null)
                                {
                                    continue;
                                }
                                if (m_FightPool[iNextLCol - 1, iNextLRow - 1].IsDead)
                                {
                                    continue;
                                }
                                m_FightPool[iNextLCol - 1, iNextLRow - 1].ShowYellowArrow(true);
                            }
                        }
                    }
                    else
                    {
                        for (int iNextRCol = 3; iNextRCol <= 4; ++iNextRCol)
                        {
                            for (int iNextRRow = byRow - 1; iNextRRow <= byRow + 1; ++iNextRRow)
                            {
                                if (iNextRRow < 1 || iNextRRow > 4)
                                {
                                    continue;
                                }
                                if (iNextRCol == byCol && iNextRRow == byRow)
                                {
                                    continue;
                                }
                                if (m_FightPool[iNextRCol - 1, iNextRRow - 1] == null)
                                {
                                    continue;
                                }
                                if (m_FightPool[iNextRCol - 1, iNextRRow - 1].IsDead)
                                {
                                    continue;
                                }
                                m_FightPool[iNextRCol - 1, iNextRRow - 1].ShowYellowArrow(true);
                            }
                        }
                    }
                    break;
                // Kind 7: every other cell in both columns of the hovered side.
                case 7:
                    if( byCol <= 2 )
                    {
                        for (int iNextLCol = 1; iNextLCol <= 2; ++iNextLCol)
                        {
                            for (int iNextLRow = 1; iNextLRow <= 4; ++iNextLRow)
                            {
                                if (iNextLRow < 1 || iNextLRow > 4)
                                {
                                    continue;
                                }
                                if (iNextLCol == byCol && iNextLRow == byRow)
                                {
                                    continue;
                                }
                                if (m_FightPool[iNextLCol - 1, iNextLRow - 1] == null)
                                {
                                    continue;
                                }
                                if (m_FightPool[iNextLCol - 1, iNextLRow - 1].IsDead)
                                {
                                    continue;
                                }
                                m_FightPool[iNextLCol - 1, iNextLRow - 1].ShowYellowArrow(true);
                            }
                        }
                    }
                    else
                    {
                        for (int iNextRCol = 3; iNextRCol <= 4; ++iNextRCol)
                        {
                            for (int iNextRRow = 1; iNextRRow <= 4; ++iNextRRow)
                            {
                                if (iNextRRow < 1 || iNextRRow > 4)
                                {
                                    continue;
                                }
                                if (iNextRCol == byCol && iNextRRow == byRow)
                                {
                                    continue;
                                }
                                if (m_FightPool[iNextRCol - 1, iNextRRow - 1] == null)
                                {
                                    continue;
                                }
                                if (m_FightPool[iNextRCol - 1, iNextRRow - 1].IsDead)
                                {
                                    continue;
                                }
                                m_FightPool[iNextRCol - 1, iNextRRow - 1].ShowYellowArrow(true);
                            }
                        }
                    }
                    break;
            }

        }
    }

    /// <summary>
    /// Removes every range mark and disarms the long press.
    /// </summary>
    private void HideAllYellowArrow()
    {
        for (int iCol = 0; iCol < C_MaxColm; ++iCol)
        {
            for (int iRow = 0; iRow < C_MaxRow; ++iRow)
            {
                if (m_FightPool[iCol, iRow] == null)
                {
                    continue;
                }
                m_FightPool[iCol, iRow].ShowYellowArrow(false);
            }
        }
        m_bIsLongPress = false;
    }

    /// <summary>
    /// ID whose target rules apply to the current fighter. A pending item's ItemSkillID overrides a
    /// chosen skill or Grab's ID, and 0 means a normal attack or no choice yet.
    /// m_CurrentChooseFighter must be set.
    /// </summary>
    private ushort GetCurrentChooseID()
    {
        ushort wCurrentChoose = 0;
        //调用当前角色选择的攻击类型
        if (m_CurrentChooseFighter.IsChoosed)
        {
            if (m_CurrentChooseFighter.LastChoose == E_FightChoose.SkillAttack)
            {
                wCurrentChoose = m_CurrentChooseFighter.ChooseSkillID;
            }
            if (m_CurrentChooseFighter.LastChoose == E_FightChoose.Grab)
            {
                wCurrentChoose = (ushort)ENormalAttackID.Grab;
            }
            if (m_CurrentChooseFighter.ChooseItemIdx > 0 && m_CurrentChooseFighter.ChooseItemId > 0)
            {
                wCurrentChoose = m_CurrentChooseFighter.ItemSkillID;
            }
        }
        return wCurrentChoose;
    }

    /// <summary>
    /// Clears every unit, passes it to DestroyAndGC, and empties all 16 cells.
    /// </summary>
    public void ClearAllFightUnit()
    {
        for (int row = 0; row < 4; row++)
        {
            for (int colm = 0; colm < 4; colm++)
            {
                if (m_FightPool[row, colm] != null)
                {
                    m_FightPool[row, colm].Clear();
                    g_Func.DestroyAndGC(m_FightPool[row, colm]);
                     m_FightPool[row, colm] = null;
                }
            }
        }
    }
    /// <summary>
    /// Lets only the player's own unit choose a member change. The choice is recorded and selection
    /// moves to the next fighter without reopening the panel.
    /// </summary>
    public void ChangeMember()
    {
        if( CurrentChooseFighter == null )
        {
            return;
        }
        if( !IsSettingPlayerAtk )
        {
            return;
        }
        CurrentChooseFighter.DoChoose(E_FightChoose.ChangeMemeber);
        GetNextChooseFighter();
    }

    /// <summary>
    /// Moves on from a fighter that is fleeing; the panel hides when nobody is left to choose.
    /// </summary>
    public void CurrentFightFlee()
    {
        GetNextChooseFighter();
        if( CurrentChooseFighter ==  null )
        {
            HideChoosePanel();
        }
    }
}
