/*
 * Represents one combatant on a four-column by four-row battle grid, both as a scene object and as
 * the turn and status bookkeeping for it. CreateNew clones a template object and dresses it as a
 * player or an NPC, then places it by column and row and wires up its HP bars, floating number
 * template, level/element info and a COnceAttackMng round manager. Each action runs SetSkill or
 * SetHitMotion, then OnRoundActInfoDone, which hands the current skill, motion and hit flag to
 * that manager, and ends in FinishSkill, which resets the unit and reports the end of the skill.
 * HP, death and level are read back from WL.GameManager.FightManage by the unit's column and row.
 * Status effects live in fixed slot arrays that drive the status icons, the body colour, the
 * status motion and the body size.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Columns 1 and 2 form the left party and columns 3 and 4 the right party; the unit faces right
/// when it stands on the left.
/// </summary>
public class CFightUnit : Game.Type.CBaseClientObj {
    #region ConstValue
    /// <summary>
    /// Panel alpha used while HideBody is true; setting HideBody back to false restores 1.
    /// </summary>
    private const float C_HideAlpha = 0.5f;
    /// <summary>
    /// Local Y of the role container for rows 1 to 4. The gap between rows is a constant 46.5.
    /// </summary>
    private const float C_Row1Y = -20.0f;
    private const float C_Row2Y = -66.5f;
    private const float C_Row3Y = -113.0f;
    private const float C_Row4Y = -159.5f;
    /// <summary>
    /// Base local X for columns 1 to 4 in row 1. The left columns sit at negative X and the right
    /// columns mirror them at positive X.
    /// </summary>
    private const float C_Col1X = -225.0f;
    private const float C_Col2X = -155.0f;
    private const float C_Col3X = 155.0f;
    private const float C_Col4X = 225.0f;
    /// <summary>
    /// Extra horizontal shift per row below row 1. Left columns move further left and right columns
    /// further right, so lower rows spread outward.
    /// </summary>
    private const float C_ColSpace = 25.0f;
    /// <summary>
    /// Prefix for the cloned object's name, followed by the player ID or the model ID. It is used
    /// for players as well as NPCs.
    /// </summary>
    private const string C_NPCPrefabName = "FightNPC";
    private const string C_EnemyArrow = "Arrow_Red"; //“敵方箭頭圖名稱”
    private const string C_CompanyArrow = "Arrow_Green"; //“我方箭頭圖名稱”
    #endregion

    #region ClientValue
    /// <summary>
    /// 狀態欄位最大量
    /// </summary>
    public const int C_MaxStateField = 5;

    /// <summary>
    /// 第幾列
    /// </summary>
    private byte m_byCol;

    /// <summary>
    /// 第幾行
    /// </summary>
    private byte m_byRow;

    /// <summary>
    /// 這個戰鬥單位的遊戲物件
    /// </summary>
    private GameObject m_UnitObj;

    /// <summary>
    /// 這個戰鬥單位PANEL
    /// </summary>
    private UIPanel m_Panel_Unit;

    /// <summary>
    /// 角色容器
    /// </summary>
    private GameObject m_RoleContainer;

    /// <summary>
    /// 戰鬥角色動作元件
    /// </summary>
    private CFightRoleAction m_FightRoleAct;

    /// <summary>
    /// 影子顯隱
    /// </summary>
    private CFadeShadow m_FadeShadow;

    /// <summary>
    /// 指示標示
    /// </summary>
    private UISprite m_Icon_Point;
    /// <summary>
    /// Secondary arrow sprite. ShowYellowArrow shows it only while m_Icon_Point is active.
    /// </summary>
    private UISprite m_Icon_Yellow;

    /// <summary>
    /// 等級標籤
    /// </summary>
    private UILabel m_Label_Lv;

    /// <summary>
    /// 五行系數
    /// </summary>
    private UISprite m_Icon_Element;

    /// <summary>
    /// 血條與空條
    /// <para>[0]沒有意義 方便對齊[1]
    /// <para>[1][2][3]三條為一組 血量漸少時 清條消失 Hpbar 前一個遮掉的物件為白底 Empty 一開始就不透明
    /// </summary>
    private UISprite[] m_SpriteHP = new UISprite[4];
    /// <summary>
    /// 舊的物件
    /// </summary>
    private UISprite[] m_SpriteEmpty = new UISprite[4];

    /// <summary>
    /// 這個角色每個回合的行動管理器
    /// </summary>
    private COnceAttackMng m_cOnceAttack;

    /// <summary>
    /// 動態數字的樣板
    /// <para>顯示 攻擊&反擊 時傷與血和魔的增減
    /// </summary>
    private UILabel m_DynamicNumTemplate;

    /// <summary>
    /// 指示箭頭面板
    /// </summary>
    private GameObject m_Panel_Arrow;

    /// <summary>
    /// 表示這個戰鬥單位是NPC 0表示這個戰鬥單位是玩家
    /// </summary>
    private ushort m_wNPCID;
    /// <summary>
    /// 此NPC模型ID 當有變色或是任務中有替換模型時會變動
    /// </summary>
    private ushort m_wPetModelingID;

    /// <summary>
    /// 死掉了嗎
    /// </summary>
    private bool m_bIsDead;

    /// <summary>
    /// 防衛中嗎
    /// </summary>
    private bool m_bIsDef;

    /// <summary>
    /// 這個戰鬥單位是否已飛離戰場
    /// </summary>
    private bool m_bIsFlyOut;

    /// <summary>
    /// Starts true and is cleared by the first DoChoose call on this unit.
    /// </summary>
    private bool m_bIsFirstFight = true;

    /// <summary>
    /// 被打到了嗎
    /// </summary>
    private bool m_bIsBeHit;

    /// <summary>
    /// 有幾個攻擊者
    /// </summary>
    private int m_iAttackerCount;

    /// <summary>
    /// 所屬副本戰鬥區域
    /// </summary>
    private byte m_byFightArea;
    /// <summary>
    /// 以目前的技能ID取得的技能資料
    /// </summary>
    private Game.Data.COneSkillData m_rCurrentSkill;

    /// <summary>
    /// 以目前的技能ID取得的動作資料
    /// </summary>
    private Game.Data.CH_TMotionInfo_RunTime m_rCurrentMotion;

    /// <summary>
    /// 呼叫PrepareSkill後塞入的主要目標陣列
    /// </summary>
    private List<TOneTargetInfo> m_TargetList = new List<TOneTargetInfo>();

    /// <summary>
    /// 行動時是第幾動作
    /// </summary>
    public byte NeedSubIdx = 0;

    /// <summary>
    /// 狀態動作主體 以目前的技能ID取得的動作資料
    /// </summary>
    private Game.Data.CH_TMotionInfo_RunTime m_rStatusMotion;

    /// <summary>
    /// 狀態動作ID
    /// </summary>
    private ushort m_StatusMotionID;

    /// <summary>
    /// 目前戰鬥單位身上的狀態欄位列表
    /// </summary>
    private ushort[] m_StateSkillID = new ushort[CFightUnit.C_MaxStateField + 1];

    /// <summary>
    /// 是否這個戰鬥角色第一回合行動 配合上次指令用的
    /// </summary>
    public bool IsFirstFight {
        private set {
            m_bIsFirstFight = value;
        }
        get {
            return m_bIsFirstFight;
        }
    }

    /// <summary>
    /// 已經使用過的上次指令
    /// </summary>
    private E_FightChoose m_eLastChoose = E_FightChoose.NormalAttack;
    #endregion

    #region Function
    /// <summary>
    /// 創造一個新的戰鬥單位
    /// </summary>
    /// <param name="byCol"></param>
    /// <param name="byRow"></param>
    /// <param name="defaultUnit"></param>
    /// <param name="iPID"></param>
    /// <param name="wNpcID"></param>
    public void CreateNew(byte byCol, byte byRow, GameObject defaultUnit, Int32 iPID, ushort wNpcID = 0, ushort wPetModelingID = 0)
    {
        // An NPC ID of zero selects the player build path, and any other value selects the NPC
        // path with its optional model override.
        if (wNpcID == 0)
        {
            SetRole(iPID, byCol, byRow, defaultUnit);
        }
        else
        {
            SetNPC(iPID, wNpcID, wPetModelingID, byCol, byRow, defaultUnit);
        }

        // Both build paths return early without creating UnitObj when defaultUnit is null, so
        // everything below must tolerate a missing object.
        if (m_UnitObj != null)
        {
            m_Panel_Unit = m_UnitObj.GetComponent<UIPanel>();

            // The round manager lives on the "AttackManage" child. It is reused if the template
            // already carries one and added otherwise. It then gets this unit, its party side and
            // the role action component.
            Transform findOne = m_UnitObj.transform.FindChild("AttackManage");
            if (findOne != null)
            {
                RoundAction = findOne.GetComponent<COnceAttackMng>();
                if (!RoundAction)
                {
                    RoundAction = findOne.gameObject.AddComponent<COnceAttackMng>();
                }

                // FightPartyKind is derived from m_byCol, which SetPosition has already stored by
                // this point, so the side passed here is correct.
                RoundAction.SetReferences(this, FightPartyKind, FightRoleAct);
            }
        }

        // While the battle UI has a flee fighter recorded, a newly created unit runs the round
        // manager's JumpIn straight away.
        if (CFightUI.Instance.FleeFighter != null && RoundAction != null)
        {
            RoundAction.JumpIn();
        }
    }

    /// <summary>
    /// 設定角色
    /// </summary>
    private void SetRole(Int32 iPID, byte byCol, byte byRow, GameObject defaultUnit)
    {
        // Without a template nothing is built and m_UnitObj stays null.
        if (defaultUnit == null)
            return;

        // Looks the ID up as a player first and then as a fight NPC; see GetBasePlayerInfo.
        Game.Type.Role.CBasePlayer player = GetBasePlayerInfo(iPID);
        // Only the local player's own unit gets the Player kind for its name label; any other ID
        // gets Players.
        Game.Type.Role.E_HumKind eKind = Game.Type.Role.E_HumKind.Player;

        if (iPID != WL.InGamePlayer.ID)
            eKind = Game.Type.Role.E_HumKind.Players;

        Sex = player.Sex;

        // The clone is parented next to the template with the template's scale and zero local
        // position. The real grid position is applied later through the role container, not
        // through UnitObj.
        UnitObj = Instantiate(defaultUnit) as GameObject;
        UnitObj.transform.parent = defaultUnit.transform.parent;
        UnitObj.transform.localScale = defaultUnit.transform.localScale;
        UnitObj.name = C_NPCPrefabName + player.ID;
        UnitObj.transform.localPosition = Vector3.zero;
        Game.Utility.g_Func.SetGOActive(UnitObj, true);

        // Every visual part is found by child name under "RoleContainer". If that child or
        // "FightRole" is missing, the role action and shadow components are never created.
        Transform findOne = UnitObj.transform.FindChild("RoleContainer");
        if (findOne != null)
        {
            m_RoleContainer = findOne.gameObject;

            // 角色
            findOne = m_RoleContainer.transform.FindChild("FightRole");
            if (findOne != null)
            {
                GameObject findTarget = findOne.gameObject;
                m_FightRoleAct = findTarget.AddComponent<CFightRoleAction>();

                // A BodyOffId of zero means the normal body is built from sex, hair and equipment.
                // Any other value swaps in that body and its own shadow rule.
                if (player.BodyOffId == 0)
                {
                    m_FightRoleAct.SetSex(player.Sex);
                    m_FightRoleAct.SetHair(player.Sex, player.HeadStyle);
                    m_FightRoleAct.ClearEquip();
                    ushort wEIdx = 0;
                    // Equipment slots 1 to 6 are applied in order. A slot with a modeling ID shows
                    // that model, and otherwise the item ID itself is used.
                    for (int i = 1; i <= 6; i++)
                    {
                        if (player.Equip[i].Modeling > 0)
                            wEIdx = player.Equip[i].Modeling;
                        else if (player.Equip[i].Modeling == 0)
                            wEIdx = player.Equip[i].ID;
                        
                        m_FightRoleAct.SetEquip(player.Sex, wEIdx);
                    }

                    m_FightRoleAct.SetShadowActive(true);
                    m_FightRoleAct.SetMaterialChangeColor(player.PlayerPallet);
                }
                else
                {
                    m_FightRoleAct.SetBodyOff(player.BodyOffId);

                    // The shadow stays hidden only when the data table reports shadow size 2 for
                    // the replacement body.
                    m_FightRoleAct.SetShadowActive(Game.Data.DataMgrs.NpcData.GetShadowSize(player.BodyOffId) != 2);
                }

                m_FightRoleAct.SetPose(Game.Type.E_Pose.Prepare);
                m_FightRoleAct.SetRoleName(player.Name, eKind);
                // Left-side units (columns 1 and 2) face right, toward the opposing side.
                m_FightRoleAct.FaceTurnRight(byCol <= 2);
                m_FightRoleAct.SetShowOrder();
                m_FightRoleAct.ShowName(true);

                // 影子淡入淡出
                m_FadeShadow = findTarget.AddComponent<CFadeShadow>();
                m_FadeShadow.SetParentTransform(UnitObj.transform);
                m_FadeShadow.CurrentPose = Game.Type.E_Pose.Prepare;
                m_FadeShadow.CurrentFaceTurnRight = (byCol <= 2);
            }
        }

        // 設定位置
        SetPosition(byCol, byRow);

        // 血條
        SetHPBar();

        //動態數字		
        SetDynamicNum();

        // 等級及元素
        SetFighterInfo();

        // Marks the unit as a player, so NPCID reads 0 and PetModelingID falls back to 0 as well.
        m_wNPCID = 0;
        PetModelingID = 0;
    }

    /// <summary>
    /// 設定NPC
    /// </summary>
    private void SetNPC(Int32 iMasterID, ushort wNPCID, ushort wPetModelingID, byte byCol, byte byRow, GameObject defaultUnit)
    {
        if (defaultUnit == null)
            return;

        // The model ID defaults to the NPC ID and is replaced by the override only when one is
        // given. For example, NPC 120 with override 0 shows model 120, and with override 305 it
        // shows model 305.
        PetModelingID = wNPCID;
        if(wPetModelingID>0)
        PetModelingID = wPetModelingID;

        UnitObj = Instantiate(defaultUnit) as GameObject;
        UnitObj.transform.parent = defaultUnit.transform.parent;
        UnitObj.transform.localScale = defaultUnit.transform.localScale;
        UnitObj.transform.localPosition = Vector3.zero;
        // The object name uses the resolved model ID, not the NPC ID.
        UnitObj.name = C_NPCPrefabName + PetModelingID.ToString();
        Game.Utility.g_Func.SetGOActive(UnitObj, true);

        Transform findOne = UnitObj.transform.FindChild("RoleContainer");
        if (findOne != null)
        {
            m_RoleContainer = findOne.gameObject;

            findOne = m_RoleContainer.transform.FindChild("FightRole");
            if (findOne != null)
            {
                GameObject findTarget = findOne.gameObject;
                m_FightRoleAct = findTarget.AddComponent<CFightRoleAction>();
                if (m_FightRoleAct != null)
                {
                    // The master ID passed in through iPID is handed on with both IDs so the role
                    // component can resolve the right appearance.
                    m_FightRoleAct.SetNPCID(iMasterID, wNPCID, PetModelingID);

                    m_FightRoleAct.SetShadowActive(Game.Data.DataMgrs.NpcData.GetShadowSize(PetModelingID) != 2);

                    //武器
                    ushort wWeaponId = WL.GameManager.FightManage.GetFNPCFighterWeapon(byCol, byRow);
                    if (wWeaponId != 0)
                        m_FightRoleAct.SetWeaponID(wWeaponId);

                    m_FightRoleAct.SetPose(Game.Type.E_Pose.Prepare);
                    m_FightRoleAct.FaceTurnRight(byCol <= 2);
                    // Oversized models are forced down to size mode 4 before the depth order and
                    // name are applied.
                    if (m_FightRoleAct.IsHuge > 0)
                    {
                        m_FightRoleAct.SetFightUnitSize(4);//大角色 強制縮小
                    }
                    m_FightRoleAct.SetShowOrder();
                    m_FightRoleAct.ShowName(true);

                    // One specific body picture number resets the size mode to 0. This runs after
                    // the huge check, so it overrides that mode.
                    if (Game.Data.DataMgrs.NpcData.GetBodyPicNum(PetModelingID) == 1764)
                        m_FightRoleAct.SetFightUnitSize(0);
                }
                // 影子淡入淡出
                m_FadeShadow = findTarget.AddComponent<CFadeShadow>();
                m_FadeShadow.SetParentTransform(UnitObj.transform);
                m_FadeShadow.CurrentPose = Game.Type.E_Pose.Prepare;
                m_FadeShadow.CurrentFaceTurnRight = (byCol <= 2);
            }
        }

        // The NPC ID must be stored before SetHPBar. SetHPPosition reads NPCID to choose the
        // number of HP bars from the NPC table.
        m_wNPCID = wNPCID;

        // 設定位置
        SetPosition(byCol, byRow);

        // 血條
        SetHPBar();

        //動態數字		
        SetDynamicNum();

        // 等級及元素
        SetFighterInfo();

        // For NPCs the Sex property holds the body kind from the NPC data instead of a sex value.
        Game.Data.COneNpcData npcData = Game.Data.DataMgrs.NpcData.FindOne(wNPCID);
        Sex = npcData.BodyKind;
    }

    /// <summary>
    /// 設定血條
    /// </summary>
    private void SetHPBar()
    {
        // Needs the role container found during the build. Without it no bars, arrows or icons are
        // bound.
        if (m_RoleContainer == null)
            return;

        // The prefab supplies only one empty bar and one HP bar. These become index 1 of the two
        // arrays, and index 0 stays unused so that bar number equals index.
        Transform findOne = m_RoleContainer.transform.FindChild("Bar_Empty");
        if (findOne != null)
        {
            m_SpriteEmpty[1] = findOne.gameObject.GetComponent<UISprite>();
        }

        findOne = m_RoleContainer.transform.FindChild("Bar_HP");
        if (findOne != null)
        {
            m_SpriteHP[1] = findOne.gameObject.GetComponent<UISprite>();
        }

        // Bars 2 and 3 are clones of bar 1 under the same parent. SetHPPosition stacks them at
        // their own heights and hides the extra ones.
        m_SpriteEmpty[2] = NGUITools.AddChild(m_SpriteEmpty[1].parent.gameObject, m_SpriteEmpty[1].gameObject).GetComponent<UISprite>();
        m_SpriteHP[2] = NGUITools.AddChild(m_SpriteHP[1].parent.gameObject, m_SpriteHP[1].gameObject).GetComponent<UISprite>();

        m_SpriteEmpty[3] = NGUITools.AddChild(m_SpriteEmpty[1].parent.gameObject, m_SpriteEmpty[1].gameObject).GetComponent<UISprite>();
        m_SpriteHP[3] = NGUITools.AddChild(m_SpriteHP[1].parent.gameObject, m_SpriteHP[1].gameObject).GetComponent<UISprite>();

        // The bars must be positioned before SyncHP sets their fill amounts.
        SetHPPosition();
        SyncHP();

        findOne = m_RoleContainer.transform.FindChild("Panel_Arrow/Icon_Point");
        if (findOne != null)
        {
            m_Icon_Point = findOne.gameObject.GetComponent<UISprite>();
            Game.Utility.g_Func.SetGOActive(m_Icon_Point.gameObject, false);
        }
        findOne = m_RoleContainer.transform.FindChild("Panel_Arrow/Icon_Yellow");
        if (findOne != null)
        {
            m_Icon_Yellow = findOne.gameObject.GetComponent<UISprite>();
            Game.Utility.g_Func.SetGOActive(m_Icon_Yellow.gameObject, false);
        }
        // The arrow panel is moved out of the unit and under the parent of the fight status UI,
        // keeping the container's local position. Because it is no longer a child of UnitObj,
        // Clear has to destroy it separately.
        findOne = m_RoleContainer.transform.FindChild("Panel_Arrow");
        if (findOne != null)
        {
            m_Panel_Arrow = findOne.gameObject;
            findOne.parent = CFightUI.Instance.FightStausUI.transform.parent;
            findOne.localPosition = m_RoleContainer.transform.localPosition;
        }
    }


    /// <summary>
    /// 設定血條
    /// </summary>
    public void SetHPPosition()
    {
        //依照NPC檔內的血條區別標記決定增加血條
        if(this.NPCID > 0)
        {
            Game.Data.COneNpcData NPCData = Game.Data.DataMgrs.NpcData.FindOne(NPCID);
            HpBarCount = NPCData.HPTub + 1;
        }
        // The role component is told the bar count first so that name height and bar heights
        // account for the stacked bars.
        m_FightRoleAct.HPBarCount = HpBarCount;
        m_FightRoleAct.ResetNameHeight();

        // Each HP bar sits exactly on top of its empty bar, at a height the role component
        // computes per bar index.
        for (int i = 1; i <= 3; i++)
        {
            if (m_SpriteEmpty[i] != null)
            {
                m_SpriteEmpty[i].transform.localPosition = new Vector3(0, m_FightRoleAct.GetHPBarHeight(i), 0);
            }

            if (m_SpriteHP[i] != null)
            {
                m_SpriteHP[i].transform.localPosition = m_SpriteEmpty[i].transform.localPosition;
            }
        }
        // Bar 1 is always left visible. Bars 2 and 3 are shown only when the count reaches them;
        // with a count of 2, bar 2 is shown and bar 3 hidden.
        for (int j = 2; j <= 3; j++)
        {
            if (m_SpriteEmpty[j] != null)
            {
                Game.Utility.g_Func.SetGOActive(m_SpriteEmpty[j], HpBarCount >= j);
            }
            if (m_SpriteHP[j] != null)
            {
                Game.Utility.g_Func.SetGOActive(m_SpriteHP[j], HpBarCount >= j);
            }
        }
    }

    /// <summary>
    /// 設定動態數字
    /// </summary>
    private void SetDynamicNum()
    {
        if (m_RoleContainer == null)
            return;

        // The "Label_DynamicNum" child is kept as a template. GetCloneLabel copies it for every
        // floating number, Miss and Fail popup.
        Transform findOne = m_RoleContainer.transform.FindChild("Label_DynamicNum");
        if (findOne != null)
        {
            m_DynamicNumTemplate = findOne.gameObject.GetComponent<UILabel>();
        }
    }

    /// <summary>
    /// Binds and fills the level label and element icon from the fight manager's record for this
    /// grid cell, then lifts both to the role's info height. Nothing is bound when there is no
    /// record.
    /// </summary>
    private void SetFighterInfo()
    {
        if (m_RoleContainer == null)
            return;

        COneFighterInfo data = WL.GameManager.FightManage.GetFighterInfo(Col, Row);
        if (data == null)
            return;

        Transform findOne = m_RoleContainer.transform.FindChild("Label_Lv");
        if (findOne != null)
        {
            m_Label_Lv = findOne.gameObject.GetComponent<UILabel>();
            if (m_Label_Lv != null)
            {

                // For example, level 35 is shown as "LV35".
                m_Label_Lv.text = string.Format("LV{0:D}", data.LV);
            }
        }

        findOne = m_RoleContainer.transform.FindChild("Icon_Element");
        if (findOne != null)
        {
            m_Icon_Element = findOne.gameObject.GetComponent<UISprite>();
            if (m_Icon_Element != null)
            {
                // An element outside these five cases leaves the sprite name from the prefab
                // unchanged.
                switch (data.Element)
                {
                    case Game.Type.E_ElementType.None:
                        m_Icon_Element.spriteName = "Icon_Element_0_1";
                        break;
                    case Game.Type.E_ElementType.Earth:
                        m_Icon_Element.spriteName = "Icon_Element_1_1";
                        break;
                    case Game.Type.E_ElementType.Water:
                        m_Icon_Element.spriteName = "Icon_Element_2_1";
                        break;
                    case Game.Type.E_ElementType.Fire:
                        m_Icon_Element.spriteName = "Icon_Element_3_1";
                        break;
                    case Game.Type.E_ElementType.Wind:
                        m_Icon_Element.spriteName = "Icon_Element_4_1";
                        break;
                }
            }
        }

        SetInfoPos();
    }

    /// <summary>
    /// Only the Y value changes, to the role's info height, so the prefab's X offsets and depth are
    /// kept. It is public so it can be called again when the role's height changes.
    /// </summary>
    public void SetInfoPos()
    {
        if (m_Label_Lv != null)
        {
            m_Label_Lv.transform.localPosition = new Vector3(m_Label_Lv.transform.localPosition.x, m_FightRoleAct.GetInfoHeight(), m_Label_Lv.transform.localPosition.z);
        }
        if (m_Icon_Element != null)
        {
            m_Icon_Element.transform.localPosition = new Vector3(m_Icon_Element.transform.localPosition.x, m_FightRoleAct.GetInfoHeight(), m_Icon_Element.transform.localPosition.z);
        }
    }
    /// <summary>
    /// 血量連動
    /// </summary>
    public void SyncHP()
    {
        int hp = WL.GameManager.FightManage.GetFighterAttr(m_byCol, m_byRow, Game.Type.E_AttrKind.Hp);
        int hpMax = WL.GameManager.FightManage.GetFighterAttr(m_byCol, m_byRow, Game.Type.E_AttrKind.MaxHp);
        // Per-bar share, using integer division: 3000 max HP over 3 bars gives 1000 per bar.
        int iEachHpBarValue = hpMax / HpBarCount;
        // Works out which bar holds the partial value. With 1000 per bar, hp 2500 gives 2 with
        // remainder 500, so the cut moves to bar 3. Hp 2000 gives exactly 2 and stays on bar 2,
        // which is then full. Hp 0 is below one share, so the cut becomes bar 1.
        int iFirstCutLine = hp / iEachHpBarValue; // 第幾條在切換
        if ((hp < iEachHpBarValue) || hp % iEachHpBarValue > 0) {
            iFirstCutLine++;
        }
        float fTmp = 0; // 第幾條排到了

        for (int i = 1; i <= HpBarCount; i++)
        {
            if(i < iFirstCutLine) {
                if (m_SpriteHP[i] != null) {
                    m_SpriteHP[i].fillAmount = 1.0f;
                }
            } else if (i == iFirstCutLine) {
                // Fill of the cut bar is the HP left over beyond the full bars: (2500 - 1000 * 2)
                // / 1000 = 0.5. Bars below the cut are filled to 1 and bars above it to 0.
                fTmp = (float)(hp - iEachHpBarValue * (iFirstCutLine - 1)) / (float)iEachHpBarValue;
                if (m_SpriteHP[i] != null) {
                    m_SpriteHP[i].fillAmount = fTmp;
                }
            } else {
                if (m_SpriteHP[i] != null) {
                    m_SpriteHP[i].fillAmount = 0;
                }
            }
        }

        // A dead unit that has HP again is revived to the Prepare pose and becomes selectable
        // again. These death and revive paths call the role component directly, so the guard check
        // in SetPose does not block them.
        if (hp > 0 && m_bIsDead)
        {
            m_FightRoleAct.SetPose(Game.Type.E_Pose.Prepare);
            SetTouch(true);
            m_bIsDead = false;
        }

        // At zero HP the unit lies down only while no skill is active. During an action the fall
        // is deferred to FinishSkill or CheckDead, so the animation in progress is not cut off.
        if (hp == 0 && CurrentSkillID == 0 && !m_bIsDead)
        {
            m_FightRoleAct.SetPose(Game.Type.E_Pose.Lie);
            m_FightRoleAct.SetPoseStep((int)(Game.Data.E_BodyAnimateStep.Down));
            ClearStatusMotion();
            m_bIsDead = true;
        }
    }

    /// <summary>
    /// 設定位置
    /// </summary>
    private void SetPosition(byte byCol, byte byRow)
    {
        // Column and row are stored first. FightPartyKind, SyncHP and the fight manager lookups
        // all depend on them.
        m_byCol = byCol;
        m_byRow = byRow;

        if (m_FightRoleAct != null)
        {
            m_FightRoleAct.SetPosition(byCol, byRow);
        }

        float x = 0f, y = 0f, z = 0f;

        // X spreads outward by row. Column 1, row 3 gives -225 - 25 * 2 = -275, and column 3, row
        // 2 gives 155 + 25 * 1 = 180. A column outside 1 to 4 leaves X at 0.
        switch (byCol)
        {
            case 1:
                x = C_Col1X - C_ColSpace * (byRow - 1);
                break;
            case 2:
                x = C_Col2X - C_ColSpace * (byRow - 1);
                break;
            case 3:
                x = C_Col3X + C_ColSpace * (byRow - 1);
                break;
            case 4:
                x = C_Col4X + C_ColSpace * (byRow - 1);
                break;
        }

        // A row outside 1 to 4 leaves Y at 0.
        switch (byRow)
        {
            case 1:
                y = C_Row1Y;
                break;
            case 2:
                y = C_Row2Y;
                break;
            case 3:
                y = C_Row3Y;
                break;
            case 4:
                y = C_Row4Y;
                break;
        }

        z = byRow * -2.0f; // 每往下一列 就要再更深一層以避免被蓋到 不再使用 Depth 更動
        // Only the role container is moved; UnitObj stays at zero. The resulting position becomes
        // StartPos, which DoBeHit snaps back to and UpdateShadowPos measures height against.
        m_RoleContainer.transform.localPosition = new Vector3(x, y, z);
        StartPos = m_RoleContainer.transform.localPosition;

        if (m_FightRoleAct != null)
        {
            // The role's draw depth is refreshed after the move so that it matches the new row.
            m_FightRoleAct.SetDepth();
        }
    }

    /// <summary>
    /// 設定當前技能
    /// <para>參數為型態ID值 而不是技能ID
    /// </summary>
    /// <param name="wSkillID"></param>
    public void SetSkill(ushort wSkillID)
    {
        // A leftover skill with a non-zero ID, or the leftover ID 60031, counts as an unfinished
        // action and triggers the cleanup.
        if (CurrentSkill.ID > 0 || CurrentSkillID == 60031)
        {
            if (m_cOnceAttack != null)
            {
                m_cOnceAttack.ClearOnce();
            }
            ResetChoose();
            FightRoleAct.ResetShadow();
        }

        // SetMotionData runs before SetSkillData; it also clears the target list, so targets must
        // be added only after SetSkill returns.
        Game.Data.CH_TMotionInfo_RunTime motionData = Game.Data.DataMgrs.MotionData.FindOneData(wSkillID);
        SetMotionData(motionData);
        SetSkillData(wSkillID);
        // Skill ID 60046 also shows a red "Fail" popup over the unit.
        if (wSkillID == 60046)
        {
            ShowFail();
        }

        // Level and element info are hidden while acting, and FinishSkill shows them again. Shadow
        // tracking is switched on so Update follows the role's vertical movement.
        SetInfoVisible(false);
        IsNeedUpdateShadow = true;
    }

    /// <summary>
    /// 設定當前技能數值
    /// </summary>
    public void SetSkillData(ushort wSkillID)
    {
        CurrentSkillID = wSkillID;
        CurrentSkill = Game.Data.DataMgrs.SkillData.FindOne(wSkillID);
    }

    /// <summary>
    /// 設定目前技能的動作
    /// </summary>
    /// <param name="motionData"></param>
    public void SetMotionData(Game.Data.CH_TMotionInfo_RunTime motionData)
    {
        // Shows all blood effects on the round manager before swapping the motion. Because it uses
        // RoundAction without a check, CreateNew must have found the "AttackManage" child.
        RoundAction.ShowAllBlood();
        CurrentMotion = motionData;
        m_TargetList.Clear();
    }

    /// <summary>
    /// 目前技能ID
    /// <para>以這個ID弄清楚目的及目標
    /// </summary>
    private ushort m_CurrentSkillID;

    /// <summary>
    /// 目前技能ID碼
    /// </summary>
    public ushort CurrentSkillID { get { return m_CurrentSkillID; } private set { m_CurrentSkillID = value; } }

    /// <summary>
    /// 目前技能資料區
    /// </summary>
    public Game.Data.COneSkillData CurrentSkill { get { return m_rCurrentSkill; } private set { m_rCurrentSkill = value; if (WL.IsDeveLogFight) WL.DebugLog.AddLog(this.CurrentSkill.Name.ToString()); } }

    /// <summary>
    /// 目前動作資料區
    /// </summary>
    public Game.Data.CH_TMotionInfo_RunTime CurrentMotion { get { return m_rCurrentMotion; } private set { m_rCurrentMotion = value; } }


    /// <summary>
    /// 目標陣列
    /// <para>呼叫PrepareSkill後塞入的主要目標陣列
    /// </summary>
    public List<TOneTargetInfo> CurrTargetList { get { return m_TargetList; } }

    /// <summary>
    /// 主要目標
    /// </summary>
    public TOneTargetInfo MainTarget
    {
        // Returns default(TOneTargetInfo) when no target has been added since the last
        // SetMotionData.
        get
        {
            if (m_TargetList.Count == 0)
                return default(TOneTargetInfo);
            return m_TargetList[0];
        }
    }

    /// <summary>
    /// 戰鬥單位的開始位置
    /// </summary>
    private Vector3 m_v3OriPos;

    /// <summary>
    /// 狀態動畫的MotionID碼
    /// </summary>
    public ushort StatusMotionID { get { return m_StatusMotionID; } }

    /// <summary>
    /// Set only by SetPosition. DoBeHit snaps the container back here, and UpdateShadowPos uses it
    /// as the ground level.
    /// </summary>
    public Vector3 StartPos { get { return m_v3OriPos; } private set { m_v3OriPos = value; } }

    public Game.Data.CH_TMotionInfo_RunTime StatusMotion { get { return m_rStatusMotion; } private set { m_rStatusMotion = value; } }

    #region 選單相關參數

    /// <summary>
    /// Menu choice state for the current turn. ResetChoose clears the item fields and IsChoosed but
    /// keeps the last target cell and the item source.
    /// </summary>
    private int m_ChooseItemIdx;
    private int m_ChooseItemID;
    private ushort m_ItemSkillID;
    private ushort m_ChooseSkillID;
    private bool m_bIsChoosed;
    private byte m_byLastChooseCol;
    private byte m_byLastChooseRow;
    private byte m_byUseItemSource;

    /// <summary>
    /// 上次指令
    /// </summary>
    public E_FightChoose LastChoose { set { m_eLastChoose = value; } get { return m_eLastChoose; } }

    /// <summary>
    /// 道具欄位
    /// </summary>
    public int ChooseItemIdx { set { m_ChooseItemIdx = value; } get { return m_ChooseItemIdx; } }

    /// <summary>
    /// 道具編號
    /// </summary>
    public int ChooseItemId { set { m_ChooseItemID = value; } get { return m_ChooseItemID; } }

    /// <summary>
    /// 道具使用的技能ID
    /// </summary>
    public ushort ItemSkillID { set { m_ItemSkillID = value; } get { return m_ItemSkillID; } }

    /// <summary>
    /// 選擇的技能
    /// </summary>
    public ushort ChooseSkillID { set { m_ChooseSkillID = value; } get { return m_ChooseSkillID; } }

    /// <summary>
    /// 這次選單是否有效
    /// </summary>
    public bool IsChoosed { set { m_bIsChoosed = value; } get { return m_bIsChoosed; } }

    /// <summary>
    /// 上次指定的Col
    /// </summary>
    public byte LastChooseCol { set { m_byLastChooseCol = value; } get { return m_byLastChooseCol; } }

    /// <summary>
    /// 上次指定的Row
    /// </summary>
    public byte LastChooseRow { set { m_byLastChooseRow = value; } get { return m_byLastChooseRow; } }

    /// <summary>
    /// 是否使用道具(0:不是用道具,1:道具欄位,2:戰鬥道具欄位)
    /// </summary>
    public byte byUseItemSource { set { m_byUseItemSource = value; } get { return m_byUseItemSource; } }
    #endregion

    #region 反擊變數
    /// <summary>
    /// Counter-attack data written by SetCounterAtk. Nothing in this class reads it back.
    /// </summary>
    private bool m_bIsCounterAtk;
    private bool m_bIsCounterMagic;
    private int m_iCounterValue;
    private byte m_byLastTargetCol;
    private byte m_byLastTargetRow;
    private bool m_bIsGetSpecAdd;
    private Game.Type.E_AttrKind m_eSpec_AttKind;
    private int m_iSpec_Value;
    private byte m_bySpec_targetCol;
    private byte m_bySpec_targetRow;

    /// <summary>
    /// 是否反擊
    /// </summary>
    public bool IsCounterAtk { set { m_bIsCounterAtk = value; } get { return m_bIsCounterAtk; } }

    /// <summary>
    /// 反擊是否魔法
    /// </summary>
    public bool IsCounterMagic { set { m_bIsCounterMagic = value; } get { return m_bIsCounterMagic; } }

    /// <summary>
    /// 反擊數值
    /// </summary>
    public int CounterValue { set { m_iCounterValue = value; } get { return m_iCounterValue; } }

    /// <summary>
    /// 攻擊目標Col
    /// </summary>
    public byte LastTargetCol { set { m_byLastTargetCol = value; } get { return m_byLastTargetCol; } }

    /// <summary>
    /// 攻擊目標Row
    /// </summary>
    public byte LastTargetRow { set { m_byLastTargetRow = value; } get { return m_byLastTargetRow; } }

    /// <summary>
    /// 是否取得特殊能力變化
    /// </summary>
    public bool IsGetSprcAdd { set { m_bIsGetSpecAdd = value; } get { return m_bIsGetSpecAdd; } }

    /// <summary>
    /// 調整屬性編號
    /// </summary>
    public Game.Type.E_AttrKind Spec_AttKind { set { m_eSpec_AttKind = value; } get { return m_eSpec_AttKind; } }

    /// <summary>
    /// 調整數值
    /// </summary>
    public int Spec_Value { set { m_iSpec_Value = value; } get { return m_iSpec_Value; } }

    /// <summary>
    /// 調整Col
    /// </summary>
    public byte Spec_targetCol { set { m_bySpec_targetCol = value; } get { return m_bySpec_targetCol; } }

    /// <summary>
    /// 調整Row
    /// </summary>
    public byte Spec_targetRow { set { m_bySpec_targetRow = value; } get { return m_bySpec_targetRow; } }
    #endregion

    #region 異常狀態原始變動狀態參數
    /// <summary>
    /// Each status category keeps a state value, the skill ID that applied it and a loaded flag.
    /// RestoreStatus resets the loaded flag to false whenever the category changes.
    /// </summary>
    private byte m_byVaryStatus;
    private ushort m_wVaryID;
    private bool m_bVaryLoaded;
    private byte m_bySealStatus;
    private ushort m_wSealID;
    private bool m_bSealLoaded;
    private byte m_byFaintStatus;
    private ushort m_wFaintID;
    private bool m_bFaintLoaded;
    private byte m_byFaint2Status;
    private ushort m_wFaint2ID;
    private bool m_bFaint2Loaded;
    private byte m_bySpecStatus;
    private ushort m_wSpecID;
    private bool m_bSpecLoaded;


    /// <summary>
    /// 狀態異變狀態
    /// </summary>
    public byte VaryStatus { set { m_byVaryStatus = value; } get { return m_byVaryStatus; } }
    /// <summary>
    /// 狀態異變對應技能
    /// </summary>
    public ushort VaryID { set { m_wVaryID = value; } get { return m_wVaryID; } }
    /// <summary>
    /// 狀態異變是否已調整過素材
    /// </summary>
    public bool VaryLoaded { set { m_bVaryLoaded = value; } get { return m_bVaryLoaded; } }

    /// <summary>
    /// 封印異變狀態
    /// </summary>
    public byte SealStatus { set { m_bySealStatus = value; } get { return m_bySealStatus; } }
    /// <summary>
    /// 封印異變對應技能
    /// </summary>
    public ushort SealID { set { m_wSealID = value; } get { return m_wSealID; } }
    /// <summary>
    /// 封印異變是否已調整過素材
    /// </summary>
    public bool SealLoaded { set { m_bSealLoaded = value; } get { return m_bSealLoaded; } }

    /// <summary>
    /// 昏睡異變狀態
    /// </summary>
    public byte FaintStatus { set { m_byFaintStatus = value; } get { return m_byFaintStatus; } }
    /// <summary>
    /// 昏睡異變對應技能
    /// </summary>
    public ushort FaintID { set { m_wFaintID = value; } get { return m_wFaintID; } }
    /// <summary>
    /// 昏睡異變是否已調整過素材
    /// </summary>
    public bool FaintLoaded { set { m_bFaintLoaded = value; } get { return m_bFaintLoaded; } }

    /// <summary>
    /// 昏睡異變狀態
    /// </summary>
    public byte Faint2Status { set { m_byFaint2Status = value; } get { return m_byFaint2Status; } }
    /// <summary>
    /// 昏睡異變對應技能
    /// </summary>
    public ushort Faint2ID { set { m_wFaint2ID = value; } get { return m_wFaint2ID; } }
    /// <summary>
    /// 昏睡異變是否已調整過素材
    /// </summary>
    public bool Faint2Loaded { set { m_bFaint2Loaded = value; } get { return m_bFaint2Loaded; } }

    /// <summary>
    /// 特殊異變狀態
    /// </summary>
    public byte SpecStatus { set { m_bySpecStatus = value; } get { return m_bySpecStatus; } }
    /// <summary>
    /// 特殊異變對應技能
    /// </summary>
    public ushort SpecID { set { m_wSpecID = value; } get { return m_wSpecID; } }
    /// <summary>
    /// 特殊異變是否已調整過素材
    /// </summary>
    public bool SpecLoaded { set { m_bSpecLoaded = value; } get { return m_bSpecLoaded; } }

    /// <summary>
    /// 狀態欄位列表
    /// </summary>
    public ushort[] StateSkillID
    {
        // Holds 6 entries, and slots 1 to C_MaxStateField are used. DeleteStateField replaces the
        // whole array with a packed copy, so a reference taken earlier no longer reflects later
        // changes.
        get { return m_StateSkillID; }
        set { m_StateSkillID = value; }
    }

    /// <summary>
    /// Separate slots for the special state kinds, indexed by the E_StateField value passed as
    /// byRSkillKind. Only ManaTwoTurns and TwiceAtkOneTurn are ever written.
    /// </summary>
    private ushort[] m_StateRSkillID = new ushort[3];
    /// <summary>
    /// 狀態欄位列表
    /// </summary>
    public ushort[] StateRSkillID
    {
        get { return m_StateRSkillID; }
    }

    /// <summary>
    /// Number of occupied entries in StateSkillID. AddStateField increments it and DeleteStateField
    /// recounts it.
    /// </summary>
    private byte m_byStateCount;
    /// <summary>
    /// 狀態欄位數
    /// </summary>
    public byte StateCount
    {
        get { return m_byStateCount; }
        set { m_byStateCount = value; }
    }

    private byte m_byStatusColor;
    /// <summary>
    /// 狀態變色內容
    /// </summary>
    public byte StatusColor
    {
        get { return m_byStatusColor; }
        set { m_byStatusColor = value; }
    }

    /// <summary>
    /// Skill whose colour is currently applied to the body. RestoreStatus overwrites it on every
    /// call, and zero means no colour source.
    /// </summary>
    private ushort m_wStatusColorID = 0;
    /// <summary>
    /// 狀態變色ID
    /// </summary>
    public ushort StatusColorID
    {
        get { return m_wStatusColorID; }
        set { m_wStatusColorID = value; }
    }

    /// <summary>
    /// Per-attribute status arrays indexed by the byAttr argument of RestoreStatus, with 9 entries
    /// each. Index 7 is also checked directly when scale effects cancel each other out.
    /// </summary>
    private int[] m_AttUp = new int[9];
    private byte[] m_AttUpStatus = new byte[9];
    private ushort[] m_AttUpID = new ushort[9];
    private bool[] m_AttUpLoaded = new bool[9];
    /// <summary>
    /// 攻防速增減狀態
    /// </summary>
    public int[] AttUp
    {
        get { return m_AttUp; }
    }
    /// <summary>
    /// 狀態
    /// </summary>
    public byte[] AttUpStatus
    {
        get { return m_AttUpStatus; }
    }
    public ushort[] AttUpID
    {
        get { return m_AttUpID; }
    }
    public bool[] AttUpLoaded
    {
        get { return m_AttUpLoaded; }
    }
    public bool IsShowArrow
    {
        // The point arrow's active state. It is false when the arrow sprite was never found.
        get { return m_Icon_Point != null ? m_Icon_Point.gameObject.activeSelf : false; }
    }
    #endregion

    private byte m_byBodyToBig = 0;
    /// <summary>
    /// 變大縮小模式(0:不調整 1:縮小 2:變大)
    /// </summary>
    public byte BodyToBig
    {
        get
        {
            return m_byBodyToBig;
        }
        // Applies the size mode to the role first and then stores it. FightRoleAct must exist
        // whenever a status effect sets this.
        set
        {
            FightRoleAct.SetFightUnitSize(value);
            m_byBodyToBig = value;
        }
    }
    private bool m_bIsHideBody = false;
    /// <summary>
    /// 揮發半透明狀態
    /// </summary>
    public bool HideBody
    {
        get { return m_bIsHideBody; }
        // Only the unit's panel alpha changes. The arrow panel was moved out of the unit in
        // SetHPBar, so it stays opaque.
        set
        {
            m_bIsHideBody = value;
            if (m_bIsHideBody)
            {
                if (m_Panel_Unit != null)
                {
                    m_Panel_Unit.alpha = CFightUnit.C_HideAlpha;
                }
            }
            else
            {
                if (m_Panel_Unit != null)
                {
                    m_Panel_Unit.alpha = 1.0f;
                }
            }
        }
    }

    /// <summary>
    /// 屬於哪一個陣營的戰鬥單位
    /// </summary>
    public Game.Type.E_FightPartyKind FightPartyKind { get { return (m_byCol <= 2) ? Game.Type.E_FightPartyKind.Left : Game.Type.E_FightPartyKind.Right; } }

    /// <summary>
    /// 設定姿勢
    /// </summary>
    public void SetPose(Game.Type.E_Pose ePose)
    {
        // Pose changes are ignored while guarding, so the guard pose is kept until ResetChoose
        // clears the guard flag.
        if (FightRoleAct != null && !IsDef)
        {
            FightRoleAct.SetPose(ePose);
        }
    }

    /// <summary>
    /// 設定姿勢步驟
    /// </summary>
    public void SetPoseStep(int iStage)
    {
        if (FightRoleAct != null && !IsDef)
        {
            FightRoleAct.SetPoseStep(iStage);
        }
    }

    /// <summary>
    /// Runs every frame. It moves a dead unit that has been knocked off the field and refreshes the
    /// shadow offset.
    /// </summary>
    public void Update()
    {
        // 死亡飛離戰場 往上飄並淡出
        if (IsDead && IsFlyOut && m_Panel_Unit != null && m_Panel_Unit.alpha > 0f)
        {
            // Rises 360 units per second while the panel alpha drops by 10% each frame. From 1.0
            // it falls below 0.01 after about 44 frames, then it is set to exactly 0 and the
            // object is deactivated, which also stops this branch.
            UnitObj.transform.localPosition += new Vector3(0f, 360f * Time.deltaTime, 0f);
            m_Panel_Unit.alpha *= 0.9f;
            if (m_Panel_Unit.alpha < 0.01f)
            {
                m_Panel_Unit.alpha = 0f;
                Game.Utility.g_Func.SetGOActive(UnitObj, false);
            }
        }

        UpdateShadowPos();
    }

    /// <summary>
    /// Turns the motion table entry for the current step into a pose and pose step. It reads the
    /// action motion by the round manager's motion count, or the status motion by its status
    /// progress when bIsStatus is true.
    /// </summary>
    public void ChangeRJ(bool bIsStatus = false)
    {
        int i = 0;
        if (!bIsStatus)
        {
            if (CurrentMotion.MotionRj != null)
            {
                i = CurrentMotion.MotionRj[(int)RoundAction.CurrentMotionCount];
            }
        }
        else
        {
            if(i==0){
            if (StatusMotion.MotionRj != null)
            {
                i = StatusMotion.MotionRj[(int)RoundAction.StatusMotionProgress];
            }
            }
        }

        // An entry of zero means no pose change for this step.
        if (i == 0)
            return;
        // For values of 16 and above, an odd value uses the even pose below it (17 plays 16). An
        // even value keeps its pose and turns the unit with FaceTurnRight(Col > 2), the reverse of
        // its normal facing.
        if (i >= 16)
        {
            // 左右攻擊得隨時反轉面向
            if (i % 2 == 1)
                i -= 1;
            else
            {
                if (FightRoleAct != null)
                {
                    FightRoleAct.FaceTurnRight((this.Col > 2));
                }
            }
        }
        else
        {
            // Value 2 also reverses the facing. Value 6 plays pose 2 without turning, because it
            // is remapped only after the value-2 check.
            if (i == 2)
            {
                if (FightRoleAct != null)
                {
                    FightRoleAct.FaceTurnRight((this.Col > 2));
                }
            }
            if (i == 6)
            {
                i = 2;
            }
        }
        Game.Type.E_Pose pose = (Game.Type.E_Pose)i;
        SetPose(pose);

        // Stored steps are zero-based with zero meaning default. A stored 0 plays step 1 and a
        // stored 3 plays step 4. SetPoseStep is skipped while guarding, just like SetPose.
        if (!bIsStatus)
        {
            if (CurrentMotion.MotionStep[(int)RoundAction.CurrentMotionCount] != 0)
            {
                SetPoseStep((CurrentMotion.MotionStep[(int)RoundAction.CurrentMotionCount] + 1));
            }
            else
            {
                SetPoseStep(1);
            }
        }
        else
        {
            if (StatusMotion.MotionStep[(int)RoundAction.StatusMotionProgress] != 0)
            {
                SetPoseStep((StatusMotion.MotionStep[(int)RoundAction.StatusMotionProgress] + 1));
            }
            else
            {
                SetPoseStep(1);
            }
        }
    }

    /// <summary>
    /// Drops the status motion, tells the round manager to stop its status animation, and resets
    /// the ID to 0, which no longer matches any skill's StatusId check in DeleteStateField.
    /// </summary>
    public void ClearStatusMotion()
    {
        StatusMotion = default(Game.Data.CH_TMotionInfo_RunTime);
        if (RoundAction != null)
        {
            RoundAction.ClearStatusMotion(false);
        }
        m_StatusMotionID = 0;
    }
    /// <summary>
    /// Always clears the previous status motion first, so only one status animation is tracked at a
    /// time. The new motion is then handed to the round manager and its ID recorded.
    /// </summary>
    public void SetStatusMotion(ushort wSkillID)
    {
        ClearStatusMotion();

        Game.Data.CH_TMotionInfo_RunTime motionData = Game.Data.DataMgrs.MotionData.FindOneData(wSkillID);
        StatusMotion = motionData;
        RoundAction.SetStatusMotion(StatusMotion);
        m_StatusMotionID = wSkillID;
    }


    public void AddTargetInfo(TOneTargetInfo targetInfo)
    {
        // Appends without checking for duplicates. The first target added becomes MainTarget.
        m_TargetList.Add(targetInfo);
    }

    /// <summary>
    /// Must run after SetSkill or SetHitMotion has loaded the skill and motion, and after IsBeHit
    /// is set, because all three are passed to the round manager in one call.
    /// </summary>
    public void OnRoundActInfoDone()
    {
        // this is called when receiving player's chosen skill info is done.
        if (RoundAction == null)
            return;

        RoundAction.SetCurrentAction(CurrentSkill, CurrentMotion, IsBeHit);
    }

    /// <summary>
    /// 清除這個戰鬥單位的物件
    /// </summary>
    public void Clear()
    {
        // Equipment atlases are cleared with the flag set to true only for the listed server PK,
        // cooperative and state battle war types.
        if (FightRoleAct != null)
        {
            FightRoleAct.ClearEquipAtlas(CFightManager.FFWarType == Game.Type.E_FWSType.FWS_SerWorldPK
                || CFightManager.FFWarType == Game.Type.E_FWSType.FWS_SerPKFakePlayer
                || CFightManager.FFWarType == Game.Type.E_FWSType.FWS_CooperatePK
                || CFightManager.FFWarType == Game.Type.E_FWSType.FWS_CooperatePKNpc
                || CFightManager.FFWarType == Game.Type.E_FWSType.FWS_CooperateEventFight
                || CFightManager.FFWarType == Game.Type.E_FWSType.FWS_StateBattle);
        }

        // The arrow panel lives outside UnitObj (see SetHPBar), so it must be destroyed on its own
        // before the unit object.
        if (m_Panel_Arrow != null)
        {
            Game.Utility.g_Func.DestroyAndGC(m_Panel_Arrow, false, false, false);
        }

        Game.Utility.g_Func.DestroyAndGC(UnitObj, false, false, false);
    }

    /// <summary>
    /// <para>執行這回合的動作結束後的處理
    /// <para>FighterRoleAction的FinishAnimate被呼叫時會執行 如果是回合結束會執行到這來
    /// </summary>
    public void FinishSkill()
    {
        SetInfoVisible(true);

        // Skill ID 60041, the same ID that RevFlee and RevEscape use, destroys this unit's objects
        // at the end of the action.
        if (CurrentSkillID == 60041)
        {
            Clear();
        }
        CurrentSkill = default(Game.Data.COneSkillData);
        CurrentMotion = default(Game.Data.CH_TMotionInfo_RunTime);
        CurrentSkillID = 0;

        // Restores the default facing toward the opposing side and the row depth, and stops shadow
        // tracking after the shadow is reset.
        if (FightRoleAct)
        {
            FightRoleAct.FaceTurnRight((this.Col <= 2));
            FightRoleAct.SetDepth();
            FightRoleAct.ResetShadow();
            IsNeedUpdateShadow = false;
        }

        // A unit that was not hit was the actor, so it reports the skill end and resets the
        // camera. A hit unit instead balances the attacker count that DoBeHit increased.
        if (!IsBeHit)
        {
            WL.GameManager.FightManage.RevSkillEnd();
            if (CFightUI.Instance != null)
            {
                CFightUI.Instance.ResetCameraPos();
            }

        }
        else
        {
            m_iAttackerCount--;
        }

        IsBeHit = false;
        int hp = WL.GameManager.FightManage.GetFighterAttr(m_byCol, m_byRow, Game.Type.E_AttrKind.Hp);
        // The deferred death from SyncHP is applied here once the action is over. This also
        // catches HP below zero, which SyncHP does not.
        if (hp <= 0 && !m_bIsDead)
        {
            m_FightRoleAct.SetPose(Game.Type.E_Pose.Lie);
            m_FightRoleAct.SetPoseStep((int)(Game.Data.E_BodyAnimateStep.Down));
            ClearStatusMotion();
            m_bIsDead = true;
        }

        // A fleeing unit clears the UI's record of the flee fighter at the end of its action.
        if (IsFlee)
        {
            CFightUI.Instance.ClearFleeFighter();
        }
    }

    /// <summary>
    /// 戰鬥角色動作元件
    /// </summary>
    public CFightRoleAction FightRoleAct { get { return m_FightRoleAct; } private set { m_FightRoleAct = value; } }
    /// <summary>
    /// 影子顯隱
    /// </summary>
    public CFadeShadow FadeShadow { get { return m_FadeShadow; } private set { m_FadeShadow = value; } }
    /// <summary>
    /// 血條 空條
    /// </summary>
    public UISprite[] SpriteHP { get { return m_SpriteHP; } }
    /// <summary>
    /// 空條
    /// </summary>
    public UISprite[] SPriteEmpty { get { return m_SpriteEmpty; } }
    /// <summary>
    /// 這個角色每個回合的管理
    /// </summary>
    public COnceAttackMng RoundAction { get { return this.m_cOnceAttack; } private set { m_cOnceAttack = value; } }

    /// <summary>
    /// 尋找目標
    /// </summary>
    public Vector2 FindCastTarget(Game.Type.E_ToWho eToWho)
    {
        Vector2 targetPos = new Vector2((float)Col, (float)Row);
        Vector2 tempTargetPos = targetPos;

        if ((m_wNPCID == 0 && eToWho == Game.Type.E_ToWho.FollowNpc))
        {
            if (targetPos.x == 1)
            {
                tempTargetPos.x += 1;
            }
            else if (targetPos.x == 4)
            {
                tempTargetPos.x -= 1;
            }
        }
        if (m_wNPCID > 0 && eToWho == Game.Type.E_ToWho.Player)
        {
            if (targetPos.x == 2)
            {
                tempTargetPos.x -= 1;
            }
            else if (targetPos.x == 3)
            {
                tempTargetPos.x += 1;
            }
        }

        return tempTargetPos;
    }

    /// <summary>
    /// NPC編號 0表示玩家
    /// </summary>
    public ushort NPCID { get { return m_wNPCID; } }

    /// <summary>
    /// 角色要呈現的模型ID
    /// </summary>
    public ushort PetModelingID
    {
        // Falls back to the NPC ID when no separate model ID was stored, so it is 0 for players.
        get { return m_wPetModelingID > 0 ? m_wPetModelingID : m_wNPCID; }
        private set { m_wPetModelingID = value; }
    }

    /// <summary>
    /// Records a menu choice. Guard and escape send their request to the server at once, and the
    /// LastChoose option replays the stored choice.
    /// </summary>
    public void DoChoose(E_FightChoose eFightChoose)
    {
        if (IsFirstFight)
        {
            IsFirstFight = false;
        }
        IsChoosed = true;

        switch (eFightChoose)
        {
            case E_FightChoose.NormalAttack:
            case E_FightChoose.SkillAttack:
            case E_FightChoose.Grab:
                {
                    // Attack, skill and grab are only remembered here, and sending them is left to
                    // the caller.
                    LastChoose = eFightChoose;
                }
                break;
            case E_FightChoose.Guard:
                {
                    DoGuard();
                    LastChoose = eFightChoose;
                }
                break;
            case E_FightChoose.Esacape:
                {
                    RevEscape();
                    LastChoose = eFightChoose;
                }
                break;
            case E_FightChoose.LastChoose:
                {
                    // Re-enters with the stored choice. DoChoose never stores LastChoose itself as
                    // the last choice, so the replay goes only one level deep.
                    DoChoose(LastChoose);
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Starts the hit reaction for a unit already flagged by SetHitMotion. Dead units and units
    /// without the flag are ignored.
    /// </summary>
    public void DoBeHit()
    {
        if (m_bIsDead || !IsBeHit)
        {
            return;
        }
        // With skill ID 60031 or no skill loaded, only a "Miss" popup is shown, with no hit pose
        // and no change to the attacker count.
        if(CurrentSkillID == 60031 || CurrentSkillID == 0)
        {
            ShowMiss();
            return;
        }
        // The container is snapped back to StartPos in case an earlier motion left it displaced,
        // so the hit plays in place.
        if (RoleContainer!=null &&RoleContainer.transform.localPosition != StartPos)
        {
            RoleContainer.transform.localPosition = StartPos;
        }

        // Each hit increments the count, and FinishSkill decrements it for a hit unit.
        m_iAttackerCount++;
        SetPose(Game.Type.E_Pose.Hit);

        if (RoundAction != null)
        {
            RoundAction.IsActinbBeHit = true;
            RoundAction.StartBeHitLightsPlay();
        }
        IsNeedUpdateShadow = true;
    }

    /// <summary>
    /// 逃亡
    /// </summary>
    public void RevEscape()
    {
        // Sends skill ID 60041 with target cell 0,0 for this unit's cell.
        WL.GameManager.FightManage.SendAttack(Col, Row, 0, 0, 60041);
    }

    /// <summary>
    /// 防衛
    /// </summary>
    public void DoGuard()
    {
        // Sends skill ID 60021 with target cell 0,0. This does not set m_bIsDef.
        WL.GameManager.FightManage.SendAttack(Col, Row, 0, 0, 60021);
    }

    /// <summary>
    /// 顯示箭頭
    /// </summary>
    public void ShowArrow(bool bShow, bool bIsEnemy)
    {
        if (m_Icon_Point == null)
            return;

        if (bShow)
        {
            // The sprite is changed and resized to its native size only when showing. Hiding keeps
            // the last sprite.
            m_Icon_Point.spriteName = bIsEnemy ? C_EnemyArrow : C_CompanyArrow;
            m_Icon_Point.MakePixelPerfect();
        }

        Game.Utility.g_Func.SetGOActive(m_Icon_Point.gameObject, bShow);
    }

    /// <summary>
    /// 第幾列
    /// </summary>
    public byte Col { get { return m_byCol; } }

    /// <summary>
    /// 第幾行
    /// </summary>
    public byte Row { get { return m_byRow; } }

    /// <summary>
    /// 這個戰鬥單位的遊戲物件
    /// </summary>
    public GameObject UnitObj { get { return m_UnitObj; } private set { m_UnitObj = value; } }

    /// <summary>
    /// 戰鬥角色驅體
    /// </summary>
    public GameObject RoleContainer { get { return m_RoleContainer; } private set { m_RoleContainer = value; } }


    /// <summary>
    /// 是否死掉了
    /// </summary>
    public bool IsDead
    {
        get { return m_bIsDead; }
    }

    /// <summary>
    /// 是否防衛中
    /// </summary>
    public bool IsDef
    {
        get { return m_bIsDef; }
    }

    /// <summary>
    /// 是否已飛離戰場
    /// </summary>
    public bool IsFlyOut { get { return m_bIsFlyOut; } set { m_bIsFlyOut = value; } }

    /// <summary>
    /// 是否被攻擊中
    /// </summary>
    public bool IsBeHit
    {
        get { return m_bIsBeHit; }
        set { m_bIsBeHit = value; }
    }

    /// <summary>
    /// 選擇有顯示
    /// </summary>
    public void SetTouch(bool bTouch)
    {
        if (FightRoleAct)
        {
            FightRoleAct.SetTouch(bTouch);
        }
    }

    /// <summary>
    /// 顯示黃色箭頭
    /// </summary>
    public void ShowYellowArrow(bool bShow)
    {
        // 如果是敵人不顯示 為了職逃跑時因為是敵人所以不會顯示黃色箭頭
        if (!IsShowArrow && bShow)
            return;
        if (m_Icon_Yellow == null)
            return;

        Game.Utility.g_Func.SetGOActive(m_Icon_Yellow.gameObject, bShow);
    }

    /// <summary>
    /// 重置選擇的選項
    /// </summary>
    public void ResetChoose()
    {
        // The last target cell and byUseItemSource are kept, so they are still there for a
        // replayed last choice.
        ChooseItemIdx = 0;
        ChooseItemId = 0;
        ItemSkillID = 0;
        IsChoosed = false;

        // The guard flag has to be cleared before SetPose, which ignores pose changes while
        // guarding. A dead unit stays lying down.
        if (IsDef)
        {
            m_bIsDef = false;

            if (!IsDead)
            {
                SetPose(Game.Type.E_Pose.Prepare);
            }
        }
    }

    /// <summary>
    /// Unlike SyncHP, this checks the current pose instead of m_bIsDead and ignores any active
    /// skill, so it forces the lie pose whenever HP is at or below zero.
    /// </summary>
    public void CheckDead()
    {
        int hp = WL.GameManager.FightManage.GetFighterAttr(m_byCol, m_byRow, Game.Type.E_AttrKind.Hp);
        if (hp <= 0 && FightRoleAct.CurrPose != Game.Type.E_Pose.Lie)
        {
            m_FightRoleAct.SetPose(Game.Type.E_Pose.Lie);
            m_FightRoleAct.SetPoseStep((int)Game.Data.E_BodyAnimateStep.Down);
            ClearStatusMotion();
            m_bIsDead = true;
        }
    }

    /// <summary>
    /// Spawns a floating number from the template. HP gains get a green gradient and SP gains and
    /// losses get their own gradients. Any other case, including HP loss, keeps the template's
    /// look. The sign is dropped, so -120 shows as "120".
    /// </summary>
    public void ShowDynamicNum(Int32 iNum, Game.Type.E_AttrKind eAttrKind)
    {
        UILabel label = GetCloneLabel();

        if (label == null)
            return;

        switch (eAttrKind)
        {
            case Game.Type.E_AttrKind.Hp:
                if (iNum > 0)
                {
                    label.gradientTop = new Color(0f, 1f, 0f);//加血
                    label.gradientBottom = new Color(0f, 1f, 1f);
                }
                break;
            case Game.Type.E_AttrKind.Sp:
                if (iNum > 0)
                {
                    label.gradientTop = new Color(0f, 1f, 1f);
                    label.gradientBottom = new Color(0f, 125f / 255f, 1f);//加魔
                }
                else
                {
                    label.gradientTop = new Color(1f, 0f, 1f);
                    label.gradientBottom = new Color(125f / 255f, 0f, 1f);//扣魔
                }
                break;
            default:
                break;
        }

        label.text = Mathf.Abs(iNum).ToString();

        #region movePoints
        // The arc starts 80 above the template and drifts sideways by a random x between -50 and
        // 50, peaking at 150 plus a random value between -20 and 20 (130 to 170). It ends at 2x
        // sideways and height 60.
        float x = UnityEngine.Random.Range(-50f, 50f);
        Vector3[] movePoints = new Vector3[3];
        movePoints[0] = new Vector3(0, 80, 0);
        movePoints[1] = new Vector3(x, 150 + UnityEngine.Random.Range(C_Row1Y, -C_Row1Y), 0);
        movePoints[2] = new Vector3(2 * x, 60, 0);
        #endregion
        // The second argument is 2.5 times the inverse of the game root's X scale. With a root
        // scale of 0.5 it becomes 5.
        float fScaleRate = 1 / WL.GameRootObj.transform.localScale.x;
        Game.Utility.gGameRuleFunc.MovePathWithItween(
            movePoints,
            2.5f * fScaleRate,
            string.Empty,
            string.Empty,
            "OniTweenComplete",
            label.gameObject);
    }

    public void ShowMiss()
    {
        UILabel label = GetCloneLabel();

        if (label == null)
            return;

        // Rises straight up from 80 to 160 in red, with a base time of 1 instead of the 2.5 used
        // for numbers.
        label.text = "Miss";
        label.color = UnityEngine.Color.red;
        #region movePoints
        Vector3[] movePoints = new Vector3[3];
        movePoints[0] = new Vector3(0, 80, 0);
        movePoints[1] = new Vector3(0, 120, 0);
        movePoints[2] = new Vector3(0, 160, 0);
        #endregion
        float fScaleRate = 1 / WL.GameRootObj.transform.localScale.x;
        Game.Utility.gGameRuleFunc.MovePathWithItween(
            movePoints,
            1.0f * fScaleRate,
            string.Empty,
            string.Empty,
            "OniTweenComplete",
            label.gameObject);
    }

    public void ShowFail()
    {
        UILabel label = GetCloneLabel();

        if (label == null)
            return;

        // Same straight path and timing as ShowMiss, only with the text "Fail". SetSkill shows it
        // for skill ID 60046.
        label.text = "Fail";
        label.color = UnityEngine.Color.red;
        #region movePoints
        Vector3[] movePoints = new Vector3[3];
        movePoints[0] = new Vector3(0, 80, 0);
        movePoints[1] = new Vector3(0, 120, 0);
        movePoints[2] = new Vector3(0, 160, 0);
        #endregion
        float fScaleRate = 1 / WL.GameRootObj.transform.localScale.x;
        Game.Utility.gGameRuleFunc.MovePathWithItween(
            movePoints,
            1.0f * fScaleRate,
            string.Empty,
            string.Empty,
            "OniTweenComplete",
            label.gameObject);
    }

    /// <summary>
    /// 複製一個動態數字文字
    /// </summary>
    private UILabel GetCloneLabel()
    {
        // Returns null when no template was found, and every popup method then shows nothing.
        if (m_DynamicNumTemplate == null)
            return null;

        // Each popup is a new clone placed exactly where the template sits, under the same parent,
        // with a COneDynaminNum component added.
        GameObject newObject = Instantiate(m_DynamicNumTemplate.gameObject) as GameObject;
        newObject.transform.parent = m_DynamicNumTemplate.transform.parent;
        newObject.transform.localScale = m_DynamicNumTemplate.transform.localScale;
        newObject.transform.localPosition = m_DynamicNumTemplate.transform.localPosition;

        newObject.AddComponent<COneDynaminNum>();

        UILabel newLabel = newObject.GetComponent<UILabel>();

        return newLabel;
    }

    /// <summary>
    /// 手動更改狀態 目前只適用於反擊用
    /// </summary>
    public void SetCounterAtk(bool isMagic, Int32 iValue)
    {
        IsCounterAtk = true;
        IsCounterMagic = isMagic;
        CounterValue = iValue;
    }

    /// <summary>
    /// 狀態還原
    /// </summary>
    public void RestoreStatus(ushort wSkillID, byte byStatusKind, byte byAttr = 0)
    {
        // Every call starts from white and records wSkillID as the colour source, so a removal (ID
        // 0) also resets StatusColorID to 0.
        Color newColor = Color.white;
        StatusColor = 0;
        StatusColorID = wSkillID;
        // 還原狀態使用
        if (wSkillID == 0)
        {
            // Removal always stops the status animation on the round manager, whatever the
            // category.
            RoundAction.ClearStatusMotion(true);
            switch (byStatusKind)
            {
                case 1:
                    DeleteStateField(this.SealID);
                    SealStatus = 0;
                    SealID = 0;
                    SealLoaded = false;
                    break;
                case 2:
                    DeleteStateField(VaryID);
                    VaryStatus = 0;
                    VaryID = 0;
                    VaryLoaded = false;
                    break;
                case 3:
                    // A face-down size effect in this category also resets the body size.
                    if (FaintStatus == (byte)Game.Type.E_StateEffect.alterScale) BodyToBig = 0;
                    DeleteStateField(FaintID);
                    FaintStatus = 0;
                    FaintID = 0;
                    FaintLoaded = false;
                    break;
                case 4:
                    DeleteStateField(SpecID);
                    SpecStatus = 0;
                    SpecID = 0;
                    SpecLoaded = false;
                    break;
                case 5:
                    // Category 5 undoes the size change for a large effect and the half
                    // transparency for a transparent effect before clearing that attribute entry.
                    if (AttUpStatus[byAttr] == (byte)Game.Type.E_StateEffect.large) this.BodyToBig = 0;
                    if (AttUpStatus[byAttr] == (byte)Game.Type.E_StateEffect.transparent)
                    {
                        HideBody = false;

                    }
                    DeleteStateField(AttUpID[byAttr]);
                    AttUp[byAttr] = 0;
                    AttUpStatus[byAttr] = 0;
                    AttUpID[byAttr] = 0;
                    AttUpLoaded[byAttr] = false;
                    break;
                case 6:
                    // Categories 6 and 7 use the separate StateRSkillID slots and have no status,
                    // ID or loaded fields of their own.
                    DeleteStateField(this.StateRSkillID[(int)E_StateField.ManaTwoTurns], (byte)E_StateField.ManaTwoTurns);
                    break;
                case 7:
                    DeleteStateField(this.StateRSkillID[(int)E_StateField.TwiceAtkOneTurn], (byte)E_StateField.TwiceAtkOneTurn);
                    break;
                case 8:
                    if (Faint2Status == (byte)Game.Type.E_StateEffect.alterScale) BodyToBig = 0;
                    DeleteStateField(Faint2ID);
                    Faint2Status = 0;
                    Faint2ID = 0;
                    Faint2Loaded = false;
                    break;
                default:
                    break;
            }
        }
        // 設定狀態用
        else
        {
            bool isReplace = false;
            // For these two skill IDs the existing entry of the category is removed from the slots
            // before the new one is written, so the old icon and slot do not remain.
            if (wSkillID == 17018 || wSkillID == 17013) { isReplace = true; }
            Game.Data.COneSkillData skillData = Game.Data.DataMgrs.SkillData.FindOne(wSkillID);
            // Discolor values 1 to 8 select a body colour, and StatusColor records the value. Zero
            // or other values leave the colour white.
            if (skillData.Discolor > 0)
            {

                switch (skillData.Discolor)
                {
                    case 1:
                        {
                            newColor = Color.red;
                        }
                        break;
                    case 2:
                        {
                            newColor = Color.green;
                        }
                        break;
                    case 3:
                        {
                            newColor = Color.blue;
                        }
                        break;
                    case 4:
                        {
                            newColor = Color.yellow;
                        }
                        break;
                    case 5:
                        {
                            newColor = new Color(150f / 255f, 0f, 1.0f);
                        }
                        break;
                    case 6:
                        {
                            newColor = Color.cyan;
                        }
                        break;
                    case 7:
                        {
                            newColor = Color.gray;
                        }
                        break;
                    case 8:
                        {
                            newColor = Color.black;
                        }
                        break;
                }
                StatusColor = skillData.Discolor;
            }

            switch (byStatusKind)
            {
                case 1:
                    if (isReplace) { DeleteStateField(this.SealID); }
                    SealStatus = skillData.HitStatus;
                    SealID = wSkillID;
                    SealLoaded = false;
                    AddStateField(this.SealID);
                    break;
                case 2:
                    if (isReplace) { DeleteStateField(this.VaryID); }
                    VaryStatus = skillData.HitStatus;
                    VaryID = wSkillID;
                    VaryLoaded = false;
                    AddStateField(this.VaryID);
                    break;
                case 3:
                    // A size effect in category 3 and a large effect in AttUp index 7 cancel each
                    // other out. If the large effect is present, both are dropped and the size
                    // returns to 0; otherwise the body grows (mode 2) and the effect is recorded.
                    if (skillData.HitStatus == (byte)Game.Type.E_StateEffect.alterScale)
                    {
                        if (AttUpStatus[7] != (byte)Game.Type.E_StateEffect.large)
                        {
                            if (isReplace) { DeleteStateField(this.FaintID); }
                            BodyToBig = 2;
                            FaintStatus = skillData.HitStatus;
                            FaintID = wSkillID;
                            FaintLoaded = false;
                            AddStateField(this.FaintID);
                        }
                        else
                        {
                            DeleteStateField(AttUpID[7]);
                            BodyToBig = 0;
                            AttUpStatus[7] = 0;
                            AttUp[7] = 0;
                            AttUpID[7] = 0;
                            AttUpLoaded[7] = false;
                        }
                    }
                    else
                    {
                        if (isReplace) { DeleteStateField(this.FaintID); }
                        FaintStatus = skillData.HitStatus;
                        FaintID = wSkillID;
                        FaintLoaded = false;
                        AddStateField(this.FaintID);
                    }
                    break;
                case 4:
                    if (isReplace) { DeleteStateField(this.SpecID); }
                    SpecStatus = skillData.HitStatus;
                    SpecID = wSkillID;
                    SpecLoaded = false;
                    AddStateField(this.SpecID);
                    break;
                case 5:
                    // The reverse pairing: a large attribute effect sets size mode 1 unless the
                    // category 3 size effect is active. In that case both are cleared and the size
                    // returns to 0.
                    if (skillData.HitStatus == (byte)Game.Type.E_StateEffect.large)
                    {
                        if (FaintStatus != (byte)Game.Type.E_StateEffect.alterScale)
                        {
                            if (isReplace) { DeleteStateField(this.AttUpID[byAttr]); }

                            BodyToBig = 1;
                            AttUp[byAttr] = 0;
                            AttUpStatus[byAttr] = skillData.HitStatus;
                            AttUpID[byAttr] = wSkillID;
                            AttUpLoaded[byAttr] = false;
                            AddStateField(wSkillID);
                        }
                        else
                        {
                            BodyToBig = 0;
                            DeleteStateField(FaintID);
                            FaintStatus = 0;
                            FaintID = 0;
                            FaintLoaded = false;
                        }
                    }
                    else
                    {
                        if (isReplace) { DeleteStateField(this.AttUpID[byAttr]); }
                        AttUp[byAttr] = 0;
                        AttUpStatus[byAttr] = skillData.HitStatus;
                        AttUpID[byAttr] = wSkillID;
                        AttUpLoaded[byAttr] = false;
                        AddStateField(wSkillID);
                    }
                    break;
                case 6:
                    // Categories 6 and 7 only fill their StateRSkillID slot and show the icon.
                    AddStateField(wSkillID, (byte)E_StateField.ManaTwoTurns);
                    break;
                case 7:
                    AddStateField(wSkillID, (byte)E_StateField.TwiceAtkOneTurn);
                    break;
                case 8:
                    if (isReplace) { DeleteStateField(this.Faint2ID); }
                    Faint2Status = skillData.HitStatus;
                    Faint2ID = wSkillID;
                    Faint2Loaded = false;
                    AddStateField(wSkillID);
                    break;
                default:
                    break;
            }
        }
        // Colour is applied last, so a removal or an effect without Discolor paints the body
        // white.
        if (FightRoleAct != null) FightRoleAct.ChangeSpriteColor(newColor);
    }

    /// <summary>
    /// Loads a hit reaction as this unit's current skill and passes it to the round manager with
    /// IsBeHit set. While a vary status is active, its skill's StatusId replaces the given hit ID.
    /// </summary>
    public void SetHitMotion(ushort wHitID)
    {
        if (VaryStatus != 0)
        {
            Game.Data.COneSkillData selfskill = Game.Data.DataMgrs.SkillData.FindOne(VaryID);
            if (selfskill.StatusId != 0){
                wHitID = selfskill.StatusId;
            }
        }
        // IsBeHit must be true before OnRoundActInfoDone, which forwards it, and before
        // FinishSkill, which uses it to tell a hit unit from the actor.
        IsBeHit = true;
        SetSkillData(wHitID);

        Game.Data.CH_TMotionInfo_RunTime motionData = Game.Data.DataMgrs.MotionData.FindOneData(wHitID);
        SetMotionData(motionData);
        OnRoundActInfoDone();
    }

    /// <summary>
    /// 加入狀態欄位
    /// </summary>
    public void AddStateField(ushort wSkillID, byte byRSkillKind = 0)
    {
        // A zero skill ID is ignored so that clearing an empty category does nothing.
        if (wSkillID == 0)
            return;

        // Icons are keyed by the master ID for NPCs and by the player ID for players. The icon is
        // sent before the slot search, so it is shown even when all slots are full.
        COneFighterInfo fighterInfo = WL.GameManager.FightManage.GetFighterInfo(this.Col, this.Row);
        if (this.m_wNPCID != 0)
        {
            CFightUI.Instance.FightStausUI.SetStatusIcon(fighterInfo.MasterID, wSkillID, false, true);
        }
        else
        {
            CFightUI.Instance.FightStausUI.SetStatusIcon(fighterInfo.PID, wSkillID, false, false);
        }

        if (byRSkillKind != 0)
        {
            switch ((E_StateField)byRSkillKind)
            {
                case E_StateField.ManaTwoTurns:
                case E_StateField.TwiceAtkOneTurn:
                    this.StateRSkillID[byRSkillKind] = wSkillID;
                    break;
                default:
                    break;
            }
        }
        else
        {
            // As long as entries stay packed from slot 1, which DeleteStateField's compaction
            // maintains, a duplicate is found before the first empty slot and stops the search.
            // When all 5 slots are full and none matches, nothing is stored.
            for (int i = 1; i <= C_MaxStateField; i++)
            {
                // 如果是重複的就跳過
                if (StateSkillID[i] == wSkillID)
                {
                    break;
                }

                // 如果不等於0是被佔用的
                if (StateSkillID[i] != 0)
                {
                    continue;
                }

                // 如果是0是空位
                // 需更新狀態數
                StateSkillID[i] = wSkillID;
                StateCount++;

                Game.Data.COneSkillData skillData = Game.Data.DataMgrs.SkillData.FindOne(StateSkillID[i]);

                // 如果原本沒任何狀態
                if (StateCount == 1)
                {
                    // 如果有狀態動作
                    if (skillData.StatusId > 0 && skillData.Duration == 1)
                    {
                        SetStatusMotion(skillData.StatusId);
                    }

                    // 如果有變色內容
                    if (StatusColorID == 0 && skillData.Discolor > 0)
                    {
                        RestoreStatus(StateSkillID[i], 0);
                    }
                }

                // A size-change status grows the body (mode 2) whenever it is added to a slot.
                if (skillData.HitStatus == (byte)Game.Type.E_StateEffect.alterScale)
                {
                    BodyToBig = 2;
                }
                break;
            }
        }
    }

    /// <summary>
    /// 刪除狀態欄位
    /// </summary>
    public void DeleteStateField(ushort wSkillID ,byte byRSkillKind = 0)
    {
        if (wSkillID == 0)
            return;

        COneFighterInfo fighterInfo = WL.GameManager.FightManage.GetFighterInfo(this.Col, this.Row);
        if (this.m_wNPCID != 0)
        {
            CFightUI.Instance.FightStausUI.SetStatusIcon(fighterInfo.MasterID, wSkillID, true, true);
        }
        else
        {
            CFightUI.Instance.FightStausUI.SetStatusIcon(fighterInfo.PID, wSkillID, true, false);
        }

        Game.Data.COneSkillData skillData = Game.Data.DataMgrs.SkillData.FindOne(wSkillID);
        // 如果是狀態動作使用的技能
        if (skillData.StatusId == StatusMotionID)
        {
            ClearStatusMotion();
        }

        // 如果是狀態變色使用的技能
        if (wSkillID == StatusColorID)
        {
            RestoreStatus(0, 0);
        }

        if (byRSkillKind != 0)
        {
            switch ((E_StateField)byRSkillKind)
            {
                case E_StateField.ManaTwoTurns:
                case E_StateField.TwiceAtkOneTurn:
                    this.StateRSkillID[byRSkillKind] = 0;
                    break;
                default:
                    break;
            }
        }
        else
        {
            // 放置計數
            byte byCount = 0;
            // Survivors are copied in order into a new array from slot 1. Deleting B from [A, B,
            // C, 0, 0] gives [A, C, 0, 0, 0] with a count of 2. The first surviving skill with
            // Discolor becomes the colour source, and the later ones are skipped because
            // StatusColorID is no longer 0.
            ushort[] StatusTemp = new ushort[C_MaxStateField + 1];

            // 掃描所有狀態欄位
            for (int i = 1; i <= C_MaxStateField; i++)
            {
                // 刪除指定技能
                if (StateSkillID[i] != 0 && StateSkillID[i] != wSkillID)
                {
                    // 變色部份
                    if (StatusColorID == 0)
                    {
                        skillData = Game.Data.DataMgrs.SkillData.FindOne(StateSkillID[i]);
                        if (skillData.Discolor > 0)
                        {
                            RestoreStatus(StateSkillID[i], 0);
                        }
                    }

                    byCount++;
                    StatusTemp[byCount] = StateSkillID[i];
                }
            }

            StateSkillID = StatusTemp;
            StateCount = byCount;
        }
    }
    #endregion

    /// <summary>
    /// Rebuilds the shown equipment. Player units read each slot from Head to Weapon through
    /// GetEquipShowID, and NPCs only get their grid weapon again. The current pose is then
    /// reapplied to show the change.
    /// </summary>
    public void RefreshEquip(Int32 iID)
    {
        ushort wItemID = 0;
        Game.Type.Role.CBasePlayer player = GetBasePlayerInfo(iID);
        if (FightRoleAct != null)
        {
            FightRoleAct.ClearEquip();
            if (m_wNPCID == 0)
            {
                for (int i = (int)Game.Type.Role.E_EquipType.Head; i <= (int)Game.Type.Role.E_EquipType.Weapon; i++)
                {
                    wItemID = Game.Utility.gGameRuleFunc.GetEquipShowID(player, i);
                    FightRoleAct.SetEquip(player.Sex, wItemID);
                }
            }
            else
            {
                ushort wWeaponId = WL.GameManager.FightManage.GetFNPCFighterWeapon(this.Col, this.Row);
                if (wWeaponId != 0)
                    FightRoleAct.SetWeaponID(wWeaponId);
            }
            FightRoleAct.SetPose(FightRoleAct.CurrPose);
        }
    }

    /// <summary>
    /// Handles a flee notice once. A unit that is already fleeing or dead is ignored. Otherwise the
    /// guard is dropped and flee skill ID 60041 is loaded and started, which makes FinishSkill
    /// destroy the unit's objects.
    /// </summary>
    public void RevFlee()
    {
        if (IsFlee || IsDead)
        {
            return;
        }
        m_bIsDef = false;
        IsFlee = true;
        this.SetSkill(60041);
        OnRoundActInfoDone();

        // Counts the flee as one more skill for the fight manager to wait on.
        WL.GameManager.FightManage.AddSkillCount();

        // If the menu is currently choosing for this unit, the battle UI is told about the flee.
        if (CFightUI.Instance != null && CFightUI.Instance.CurrentChooseFighter == this)
        {
            CFightUI.Instance.CurrentFightFlee();
        }
    }

    private byte m_bySex;
    /// <summary>
    /// 性別(NPC為體型)
    /// </summary>
    public byte Sex
    {
        get { return m_bySex; }
        set { m_bySex = value; }
    }

    /// <summary>
    /// 是否逃跑
    /// </summary>
    private bool m_bIsFlee;
    
    /// <summary>
    /// 是否逃跑
    /// </summary>
    public bool IsFlee { get { return m_bIsFlee; } private set { m_bIsFlee = value; } }

    /// <summary>
    /// Level and element info are forced hidden when there is no battle UI or when this unit is on
    /// the player's own side, so only the opposing side can show them.
    /// </summary>
    public void SetInfoVisible(bool bVisible)
    {
        if (CFightUI.Instance == null)
        {
            bVisible = false;
        }
        else
        {
            if (this.FightPartyKind == CFightUI.Instance.PlayerPartyKind)
            {
                bVisible = false;
            }
        }

        if (m_Label_Lv != null)
        {
            Game.Utility.g_Func.SetGOActive(m_Label_Lv.gameObject, bVisible);
        }

        if (m_Icon_Element != null)
        {
            Game.Utility.g_Func.SetGOActive(m_Icon_Element.gameObject, bVisible);
        }
    }

    private bool m_bIsNeedUpdateShadow;
    /// <summary>
    /// 是否需要更新影子位置
    /// </summary>
    public bool IsNeedUpdateShadow
    {
        get { return m_bIsNeedUpdateShadow; }
        set { m_bIsNeedUpdateShadow = value; }
    }
    /// <summary>
    /// 阴影最终停留位置
    /// </summary>
    public Vector3 ShadowTargetPos = Vector3.zero;
    /// <summary>
    /// While tracking is on, the ground level is the higher of ShadowTargetPos and StartPos. With
    /// the default zero target it is 0, since every row Y is negative. A container that rises above
    /// it shifts the shadow by the height difference; at height 30 the offset is 30.
    /// </summary>
    private void UpdateShadowPos()
    {
        if (IsNeedUpdateShadow)
        {
            Vector3 v3;
            if (ShadowTargetPos.y > StartPos.y) v3 = ShadowTargetPos;
            else v3 = StartPos;

            if (RoleContainer.transform.localPosition.y > v3.y)
            {
                if (FightRoleAct != null)
                {
                    FightRoleAct.AdjShadowYPos(RoleContainer.transform.localPosition.y - v3.y);
                }
            }
        }
    }

    /// <summary>
    /// 血條數量
    /// </summary>
    private int m_iHpBarCount = 1;

    /// <summary>
    /// Bar count read by SyncHP and SetHPPosition. It starts at 1 and is set from NPC data in
    /// SetHPPosition.
    /// </summary>
    public int HpBarCount
    {
        get { return m_iHpBarCount; }
        set { this.m_iHpBarCount = value; }
    }

    /// <summary>
    /// Does nothing when the fade-shadow component was never created.
    /// </summary>
    public void OpenFadeShadow(bool bShow)
    {
        if (FadeShadow != null)
            FadeShadow.Play(bShow);
    }

    /// <summary>
    /// Looks in the player list first and falls back to fight NPCs. It returns null when neither
    /// has the ID.
    /// </summary>
    private Game.Type.Role.CBasePlayer GetBasePlayerInfo(Int32 iID)
    {
        //先取玩家資訊
        Game.Type.Role.CBasePlayer player = WL.GameManager.HumManage.FindPlayer(iID);
        if (player == null)
        {
            //找不到再取NPC資訊
            player = WL.GameManager.HumManage.FindFightNPC(iID);
            if (player == null)
                return player;
        }

        return player;
    }


    /// <summary>
    /// Lets code test a unit directly in a condition, such as if (unit), instead of writing a null
    /// comparison.
    /// </summary>
    public static implicit operator bool(CFightUnit exists)
    {
        return exists != null;
    }
}
