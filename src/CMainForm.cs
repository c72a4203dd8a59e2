/*
 * Drives the main HUD form. Once the form object exists, it looks up its widgets by child path and
 * then offers small refresh and setter methods that other game code calls to push player,
 * follow-pet, currency, hint and button state into those widgets. A lazily created singleton keeps
 * the component on a persistent object and builds its two marquee children itself. Refresh methods
 * read live values from the in-game player and the managers on every call instead of caching them,
 * and label and slider writes are guarded so a missing child does not throw. The item pop-up
 * remembers the slot and purpose that opened it so its use button can act later, and a repeating
 * invoke blinks the lottery button.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Game.Logic;
using Game.Type;
using Game.Utility;

/// <summary>
/// 主介面: 角色/出戰寵物的血條、經驗、金錢點數、功能按鈕、紅點提示、增益狀態清單與物品說明彈窗
/// </summary>
public class CMainForm : CBaseForm
{
    /// <summary>
    /// Singleton backing field. Awake sets it, and OnDestroy clears it only while it still points
    /// at this component.
    /// </summary>
    private static CMainForm m_Instance = null;

    public CUI_MarqueeMsgForm m_MarqueeMsgForm = null;           // 跑馬燈
    public CUI_MarqueeMsgForm m_MarqueeMsgFormForFight = null;   // 戰鬥中跑馬燈
    public CUI_ChatMsgForm ChatMsgForm = null;                   // 聊天訊息
    public GameObject TrafficStatusContainer = null;             // 交通工具狀態
    public GameObject Btn_MissionGuide = null;                   // 任務導引按鈕
    public Transform tfItem, tfSkill, tfCompound, tfTeam, tfSystem, tfChat; // 功能按鈕位置(戰鬥底座對齊用)
    public List<string> PowerUPAtlasList = new List<string>();   // 增益圖示用到的圖集(不可釋放)

    /// <summary>
    /// Parallel to m_PowerMsgList: entry i here pairs with message i there, and AddPowerUpList
    /// keeps both lists the same length.
    /// </summary>
    private List<E_PowerType> m_PowerTypeList = new List<E_PowerType>();
    private List<string> m_PowerMsgList = new List<string>();
    /// <summary>
    /// True only after RefreshPowerUpListBtn has found at least one entry. While it is false,
    /// AddPowerUpList records changes but does not redraw.
    /// </summary>
    private bool m_bShowPowerList = false;
    private bool m_bInFight = false;
    /// <summary>
    /// Scene numbers that already raised the dungeon red dot. Together with m_bDupRedHintSaved it
    /// suppresses repeat hints.
    /// </summary>
    private List<ushort> m_DupRedHintScenes = new List<ushort>();
    private bool m_bDupRedHintSaved = false;

    private UISlider m_HpBar, m_SpBar, m_ExpBar, m_FNpcHpBar, m_FNpcSpBar, m_FNpcExpBar;
    private UILabel m_LabHp, m_LabSp, m_LabLv, m_LabName, m_LabGold, m_LabPoint, m_LabPGP, m_LabLotteryRemain;
    private UILabel m_LabFNpcName, m_LabFNpcLv, m_LabOrganHintNum, m_LabLotteryHintNum, m_LabPowerList;
    private UISprite m_FNpcHead, m_UseBtnSpr, m_LotteryBtnSpr;
    private GameObject m_FNpcObj, m_PopItemInfo, m_PopMakeThing, m_LotteryBtn, m_LotteryRedHint, m_OrganRedHint;
    private GameObject m_InvitePKObj, m_SearchingPKObj, m_DupBtn, m_DupHint, m_DupEnemyName, m_StateRewardHint, m_BtnSiegeWar, m_PowerList;
    private UIButton m_BtnPK;
    private UILabel m_LabPopItem, m_LabPopMake, m_LabDupEnemyName;
    private UIToggle m_PopToggle = null;
    private E_PopInfoShowkind m_ePopKind = E_PopInfoShowkind.None;   // 彈窗的用途 (使用鈕依此)
    private CTCY_EquipImage m_PopImage = null;                       // 彈窗顯示的格子
    /// <summary>
    /// Remaining blink steps, two per requested flash, counted down by DoLotteryBtnAnim.
    /// </summary>
    private int m_iLotteryAnimTimes = 0;

    public static CMainForm Instance
    {
        get
        {
            // Creates the form on first use on a new object that survives scene loads. It returns
            // null while the game is closing or outside play mode, so callers must handle null.
            // AddComponent runs Awake, which also assigns m_Instance.
            if (m_Instance == null && !WL.GameClosed && Application.isPlaying)
            {
                GameObject oMain = new GameObject("CMainForm");
                GameObject.DontDestroyOnLoad(oMain);
                m_Instance = oMain.AddComponent<CMainForm>();
            }
            return m_Instance;
        }
    }

    public override string MyObjName { get { return "Form_Main"; } }

    void Awake()
    {
        // Assigning here makes a component created any other way become the singleton too. The
        // marquees built here exist before OnCreateDo binds the rest.
        m_Instance = this;
        // 跑馬燈由程式自建 (一般/戰鬥各一), 不依賴下載的表單物件
        m_MarqueeMsgForm = NGUITools.AddChild(gameObject).AddComponent<CUI_MarqueeMsgForm>();
        m_MarqueeMsgForm.CreateObjForNormal();
        m_MarqueeMsgFormForFight = NGUITools.AddChild(gameObject).AddComponent<CUI_MarqueeMsgForm>();
        m_MarqueeMsgFormForFight.CreateObjForFight();
    }

    void OnDestroy()
    {
        if (m_Instance == this) m_Instance = null;
    }

    public override void OnCreateDo()
    {
        // Every lookup below searches under m_oShow, so nothing is bound until the shown form
        // object exists.
        if (m_oShow == null) return;
        mbShowOnTopOnTouch = false;     // 主介面常駐, 不參與表單深度排序
        m_HpBar = g_Func.GetChildComponent<UISlider>(m_oShow, "Player/Bar_HP");
        m_SpBar = g_Func.GetChildComponent<UISlider>(m_oShow, "Player/Bar_SP");
        m_ExpBar = g_Func.GetChildComponent<UISlider>(m_oShow, "Player/Bar_Exp");
        m_LabHp = g_Func.GetChildComponent<UILabel>(m_oShow, "Player/Bar_HP/Label");
        m_LabSp = g_Func.GetChildComponent<UILabel>(m_oShow, "Player/Bar_SP/Label");
        m_LabLv = g_Func.GetChildComponent<UILabel>(m_oShow, "Player/Lab_Lv");
        m_LabName = g_Func.GetChildComponent<UILabel>(m_oShow, "Player/Lab_Name");
        m_LabGold = g_Func.GetChildComponent<UILabel>(m_oShow, "Money/Lab_Gold");
        m_LabPoint = g_Func.GetChildComponent<UILabel>(m_oShow, "Money/Lab_Point");
        m_LabPGP = g_Func.GetChildComponent<UILabel>(m_oShow, "Money/Lab_PGP");
        m_FNpcObj = ChildObj("FNpc");
        m_FNpcHead = g_Func.GetChildComponent<UISprite>(m_oShow, "FNpc/Head");
        m_FNpcHpBar = g_Func.GetChildComponent<UISlider>(m_oShow, "FNpc/Bar_HP");
        m_FNpcSpBar = g_Func.GetChildComponent<UISlider>(m_oShow, "FNpc/Bar_SP");
        m_FNpcExpBar = g_Func.GetChildComponent<UISlider>(m_oShow, "FNpc/Bar_Exp");
        m_LabFNpcName = g_Func.GetChildComponent<UILabel>(m_oShow, "FNpc/Lab_Name");
        m_LabFNpcLv = g_Func.GetChildComponent<UILabel>(m_oShow, "FNpc/Lab_Lv");
        m_PopItemInfo = ChildObj("PopItemInfo");
        m_LabPopItem = g_Func.GetChildComponent<UILabel>(m_oShow, "PopItemInfo/Label");
        // The handler is bound by its method name as a string, so renaming OnClickPopUse breaks
        // this binding.
        g_Func.UIBtnAddClickMethod(m_oShow, "PopItemInfo/Btn_Use", this, "OnClickPopUse", true, false);
        m_PopMakeThing = ChildObj("PopMakeThing");
        m_LabPopMake = g_Func.GetChildComponent<UILabel>(m_oShow, "PopMakeThing/Label");
        // This root-level Btn_Use sprite is separate from the pop-up's use button.
        // ChangeUseBtnSprToRecover swaps its sprite name.
        m_UseBtnSpr = g_Func.GetChildComponent<UISprite>(m_oShow, "Btn_Use");
        m_LotteryBtn = ChildObj("Btn_Lottery");
        m_LotteryBtnSpr = g_Func.GetChildComponent<UISprite>(m_oShow, "Btn_Lottery");
        m_LotteryRedHint = ChildObj("Btn_Lottery/RedHint");
        m_LabLotteryHintNum = g_Func.GetChildComponent<UILabel>(m_oShow, "Btn_Lottery/RedHint/Label");
        m_LabLotteryRemain = g_Func.GetChildComponent<UILabel>(m_oShow, "Btn_Lottery/Lab_Remain");
        m_OrganRedHint = ChildObj("Btn_Organ/RedHint");
        m_LabOrganHintNum = g_Func.GetChildComponent<UILabel>(m_oShow, "Btn_Organ/RedHint/Label");
        m_InvitePKObj = ChildObj("InvitePK");
        m_SearchingPKObj = ChildObj("SearchingPK");
        m_BtnPK = g_Func.GetChildComponent<UIButton>(m_oShow, "Btn_PK");
        m_DupBtn = ChildObj("Btn_Dup");
        m_DupHint = ChildObj("Btn_Dup/RedHint");
        m_DupEnemyName = ChildObj("DupEnemyName");
        m_LabDupEnemyName = g_Func.GetChildComponent<UILabel>(m_oShow, "DupEnemyName/Label");
        m_StateRewardHint = ChildObj("Btn_StateReward/RedHint");
        m_BtnSiegeWar = ChildObj("Btn_SiegeWar");
        m_PowerList = ChildObj("PowerList");
        m_LabPowerList = g_Func.GetChildComponent<UILabel>(m_oShow, "PowerList/Label");
        TrafficStatusContainer = ChildObj("TrafficStatus");
        Btn_MissionGuide = ChildObj("Btn_MissionGuide");
        ChatMsgForm = g_Func.GetChildComponent<CUI_ChatMsgForm>(m_oShow, "ChatMsg");
        // LinkFormBtn wires the click to open the form and returns the button transform that is
        // stored for alignment. The result is null if the button is missing.
        tfItem = LinkFormBtn("Buttons/Btn_Item", UIHandle.UI_ItemForm);
        tfSkill = LinkFormBtn("Buttons/Btn_Skill", UIHandle.UI_SkillForm);
        tfCompound = LinkFormBtn("Buttons/Btn_Compound", UIHandle.UI_ComPoundForm);
        tfTeam = LinkFormBtn("Buttons/Btn_Team", UIHandle.UI_GroupForm);
        tfSystem = LinkFormBtn("Buttons/Btn_System", UIHandle.UI_SystemForm);
        tfChat = LinkFormBtn("Buttons/Btn_Chat", UIHandle.UI_FriendForm);
        g_Func.UIBtnAddClickMethod(m_oShow, "Btn_Organ", this, "OnClickOrgan", true, false);
        g_Func.UIBtnAddClickMethod(m_oShow, "Btn_SiegeWar", this, "OnClickSiegeWar", true, false);
        // 競技場, 線上抽獎, 副本 (活動), 任務引導
        LinkFormBtn("Btn_PK", UIHandle.UI_PkForm);
        LinkFormBtn("Btn_Lottery", UIHandle.LotteryForm);
        LinkFormBtn("Btn_Dup", UIHandle.DuplicationForm);
        LinkFormBtn("Btn_MissionGuide", UIHandle.MissionGuideForm);
        LinkFormBtn("Buttons/Btn_Task", UIHandle.UI_TaskViewForm);   // 任務
        // 擺攤 (攤位表單在功能關閉時把開它的按鈕重新啟用)
        LinkFormBtn("Buttons/Btn_Vender", UIHandle.VenderForm);
        // Both pop-ups and the power list start hidden. Only their Show or Refresh methods turn
        // them on.
        g_Func.SetGOActive(m_PopItemInfo, false);
        g_Func.SetGOActive(m_PopMakeThing, false);
        g_Func.SetGOActive(m_PowerList, false);
    }

    /// <summary>組織按鈕: 已有組織開組織介面, 否則開推薦組織 (申請加入)</summary>
    private void OnClickOrgan()
    {
        // An OrgSerial of 0, or no player at all, falls through to the recommendation form.
        if (WL.InGamePlayer != null && WL.InGamePlayer.OrgSerial != 0) UIHandle.UI_GuildForm.TriggerAppear();
        else UIHandle.UI_RecommendGuildForm.TriggerAppear();
    }

    /// <summary>據點爭奪戰按鈕: 開表單並要求狀態 (表單開著時回來的 187/1 更新它)</summary>
    private void OnClickSiegeWar()
    {
        UIHandle.OrgOccupiedBattleForm.TriggerAppear();
        // The form opens regardless; the state request is sent only when the manager exists.
        if (WL.GameManager.OrgOccupiedBattleMgr) WL.GameManager.OrgOccupiedBattleMgr.C_SSendGetStateInfo();
    }

    private GameObject ChildObj(string strPath)
    {
        // Transform.Find takes a slash-separated path relative to m_oShow and returns null, not an
        // exception, when the child is missing.
        Transform tf = m_oShow.transform.Find(strPath);
        return tf != null ? tf.gameObject : null;
    }

    /// <summary>
    /// 功能按鈕開啟對應表單, 回傳按鈕位置
    /// </summary>
    private Transform LinkFormBtn(string strPath, CBaseForm cForm)
    {
        UIButton cBtn = g_Func.GetChildComponent<UIButton>(m_oShow, strPath);
        if (cBtn == null) return null;
        // With a null form the transform is still returned, but no click handler is attached.
        if (cForm != null)
        {
            // Stores the button on the target form so that form can refer back to the button that
            // opens it.
            cForm.BtnOpenThisForm = cBtn;
            EventDelegate.Add(cBtn.onClick, cForm.TriggerAppear);
        }
        return cBtn.transform;
    }

    public override void OnShowStateChange()
    {
        // Becoming visible re-reads every value. Hiding closes any pop-up so it cannot reappear
        // stale.
        if (Visible) RefreshAllPlayerInfo();
        else PopInfoClose();
    }

    #region 角色資訊
    public void RefreshAllPlayerInfo()
    {
        // These helpers each check their own sources, so they run even without a player. Only
        // gold, level and name below need the player.
        RefreshHpBar();
        RefreshSpBar();
        RefreshExpBar();
        RefreshFNPC();
        RefreshPoint();
        SetPGPValue();
        Cplayer cPlayer = WL.InGamePlayer;
        if (cPlayer == null) return;
        SetShowGold(cPlayer.Gold);
        if (m_LabLv) m_LabLv.text = cPlayer.Lv.ToString();
        if (m_LabName) m_LabName.text = cPlayer.Name;
    }

    private static void SetBar(UISlider cBar, UILabel cLab, int iNow, int iMax)
    {
        // The ratio is clamped to 0..1, and a max of 0 or less gives an empty bar instead of
        // dividing by zero. For example, 150/200 gives 0.75, while 250/200 gives 1 and the label
        // still reads "250/200".
        if (cBar) cBar.value = iMax > 0 ? Mathf.Clamp01((float)iNow / iMax) : 0f;
        if (cLab) cLab.text = iNow + "/" + iMax;
    }

    public void RefreshHpBar()
    {
        Cplayer cPlayer = WL.InGamePlayer;
        if (cPlayer != null) SetBar(m_HpBar, m_LabHp, cPlayer.Hp, cPlayer.MaxHp);
    }

    public void RefreshSpBar()
    {
        Cplayer cPlayer = WL.InGamePlayer;
        if (cPlayer != null) SetBar(m_SpBar, m_LabSp, cPlayer.Sp, cPlayer.MaxSp);
    }

    public void RefreshExpBar()
    {
        Cplayer cPlayer = WL.InGamePlayer;
        // The experience bar has no label; its max comes from GetMaxExp for the current level.
        if (cPlayer != null) SetBar(m_ExpBar, null, cPlayer.Exp, gGameRuleFunc.GetMaxExp(cPlayer.Lv));
    }

    private CFollowNpc FNpc
    {
        // This is re-evaluated on every access, so methods that use it several times query the
        // player each time.
        get { return WL.InGamePlayer != null ? WL.InGamePlayer.GoFightNpc : null; }
    }

    /// <summary>
    /// 出戰寵物: 有才顯示
    /// </summary>
    public void RefreshFNPC()
    {
        // The panel is shown exactly when a pet is out to fight. With none, old values are only
        // hidden, not cleared.
        g_Func.SetGOActive(m_FNpcObj, FNpc != null);
        if (FNpc == null) return;
        RefreshFNpcInfo();
        RefreshFNpcHpBar();
        RefreshFNpcSpBar();
        RefreshFNpcExp();
    }

    public void RefreshFNpcInfo()
    {
        CFollowNpc cNpc = FNpc;
        if (cNpc == null) return;
        if (m_LabFNpcName) m_LabFNpcName.text = cNpc.Name;
        if (m_LabFNpcLv) m_LabFNpcLv.text = cNpc.Lv.ToString();
        // The atlas may not be loaded yet; AfterDownloadFNPCHeadChange calls this again once a
        // download finishes.
        if (m_FNpcHead) m_FNpcHead.atlas = WL.GameManager.AtlasManager.GetAtlas_NpcFace(cNpc.HeadPicNum, cNpc.ColorTable);
    }

    public void RefreshFNpcHpBar()
    {
        if (FNpc != null) SetBar(m_FNpcHpBar, null, FNpc.HP, FNpc.MaxHp);
    }

    public void RefreshFNpcSpBar()
    {
        if (FNpc != null) SetBar(m_FNpcSpBar, null, FNpc.SP, FNpc.MaxSp);
    }

    public void RefreshFNpcExp()
    {
        if (FNpc != null) SetBar(m_FNpcExpBar, null, FNpc.Exp, gGameRuleFunc.GetMaxExp(FNpc.Lv));
    }

    /// <summary>
    /// 出戰寵物頭像圖集下載完成: 是顯示中的頭像才更新
    /// </summary>
    public void AfterDownloadFNPCHeadChange(UISprite cSp)
    {
        if (cSp == null || m_FNpcHead == null) return;
        // Refreshes when the finished sprite is the head itself, or when a pet exists and the
        // sprite shares the head's current atlas.
        if (cSp == m_FNpcHead || (FNpc != null && cSp.atlas == m_FNpcHead.atlas)) RefreshFNpcInfo();
    }

    public void SetShowGold(int iGold)
    {
        if (m_LabGold) m_LabGold.text = iGold.ToString();
    }

    /// <summary>
    /// 紅鑽點數
    /// </summary>
    public void RefreshPoint()
    {
        // The label keeps its old text while the game manager or shopping manager is absent.
        if (m_LabPoint && WL.GameManager && WL.GameManager.ShoppingManager)
            m_LabPoint.text = WL.GameManager.ShoppingManager.SavePoint.ToString();
    }

    /// <summary>
    /// 紫鑽點數
    /// </summary>
    public void SetPGPValue()
    {
        if (m_LabPGP && WL.GameManager && WL.GameManager.ShoppingManager)
            m_LabPGP.text = WL.GameManager.ShoppingManager.PurplePoint.ToString();
    }
    #endregion

    #region 物品說明彈窗
    public void ShowPopItemInfo(bool bShow, CTCY_EquipImage cImage, E_PopInfoShowkind eKind, bool bLeft = false, bool bToggle = false)
    {
        if (!bShow || cImage == null)
        {
            PopInfoClose();
            return;
        }
        // The toggle is remembered only when the caller asks for it and a toggle is currently
        // firing, so ClosePopInfoIfToggle can match it later.
        m_PopToggle = bToggle && UIToggle.current != null ? UIToggle.current : null;
        m_ePopKind = eKind;
        m_PopImage = cImage;
        g_Func.SetGOActive(m_PopMakeThing, false);
        g_Func.SetGOActive(m_PopItemInfo, true);
        if (m_PopItemInfo)
        {
            Vector3 v3Pos = m_PopItemInfo.transform.localPosition;
            // Only the sign of x changes; its size is kept. For example, x = 200 with bLeft gives
            // -200, and x = -200 without bLeft gives 200.
            v3Pos.x = bLeft ? -Mathf.Abs(v3Pos.x) : Mathf.Abs(v3Pos.x);
            m_PopItemInfo.transform.localPosition = v3Pos;
        }
        // An ID of 0 or less shows an empty name.
        if (m_LabPopItem) m_LabPopItem.text = cImage.ID > 0 ? Game.Data.DataMgrs.ItemData.GetName(cImage.ID) : string.Empty;
    }

    /// <summary>彈窗的使用鈕: 戰鬥用野餐盒的食物交給戰鬥 (CUI_PicnicBoxFormForFight.DoUseFood); 背包格的物品對查看中的角色使用 (同快捷鍵)</summary>
    private void OnClickPopUse()
    {
        // Copy both values first, because PopInfoClose resets m_ePopKind to None and the checks
        // below would otherwise never match.
        E_PopInfoShowkind eKind = m_ePopKind;
        CTCY_EquipImage cImage = m_PopImage;
        PopInfoClose();
        // The Body case needs a filled slot and the item form's permission check. It uses the slot
        // index as a byte, quantity 1, and the item form's current player.
        if (eKind == E_PopInfoShowkind.PicnicBoxForFight) UIHandle.PicnicBoxFormForFight.DoUseFood();
        else if (eKind == E_PopInfoShowkind.Body && cImage != null && cImage.ID > 0 && UIHandle.UI_ItemForm.CheckCanUse())
            WL.GameManager.ThingManage.SedUseItem((byte)cImage.Index, 1, UIHandle.UI_ItemForm.currentPlayer);
    }

    public void ShowPopMakeThingInfo(bool bShow, ushort wItemID, Vector3 v3Pos)
    {
        // Hiding affects only this pop-up; the item pop-up is left as it is.
        if (!bShow || wItemID == 0)
        {
            g_Func.SetGOActive(m_PopMakeThing, false);
            return;
        }
        // The two pop-ups are mutually exclusive: showing either one hides the other.
        g_Func.SetGOActive(m_PopItemInfo, false);
        g_Func.SetGOActive(m_PopMakeThing, true);
        if (m_PopMakeThing) m_PopMakeThing.transform.localPosition = v3Pos;
        if (m_LabPopMake) m_LabPopMake.text = Game.Data.DataMgrs.ItemData.GetName(wItemID);
    }

    public void PopInfoClose()
    {
        m_PopToggle = null;
        m_ePopKind = E_PopInfoShowkind.None;
        g_Func.SetGOActive(m_PopItemInfo, false);
        g_Func.SetGOActive(m_PopMakeThing, false);
    }

    /// <summary>
    /// 彈窗由此勾選開啟且勾選已取消時關閉
    /// </summary>
    public void ClosePopInfoIfToggle(UIToggle cTog)
    {
        // Closes only when the toggle that opened the pop-up is now unchecked. Other toggles, or a
        // still-checked toggle, are ignored.
        if (cTog != null && cTog == m_PopToggle && !cTog.value) PopInfoClose();
    }
    #endregion

    #region 增益狀態清單
    public bool IsShowPowerList
    {
        get { return m_bShowPowerList; }
    }

    public void AddPowerUpList(E_PowerType eType, string strMsg)
    {
        // The type acts as a unique key: adding the same type again replaces its message in place
        // and keeps first-insertion order.
        int iIdx = m_PowerTypeList.IndexOf(eType);
        if (iIdx >= 0) m_PowerMsgList[iIdx] = strMsg;
        else
        {
            m_PowerTypeList.Add(eType);
            m_PowerMsgList.Add(strMsg);
        }
        // While the list is not shown, the change is only stored, until someone calls
        // RefreshPowerUpListBtn.
        if (m_bShowPowerList) RefreshPowerUpListBtn();
    }

    public void RefreshPowerUpListBtn()
    {
        // An empty list hides the panel and clears the flag, so later adds will not redraw until
        // this method is called again.
        m_bShowPowerList = m_PowerTypeList.Count > 0;
        g_Func.SetGOActive(m_PowerList, m_bShowPowerList);
        // One message per line, in insertion order.
        if (m_LabPowerList) m_LabPowerList.text = string.Join("\n", m_PowerMsgList.ToArray());
    }
    #endregion

    #region 按鈕與提示
    public void ChangeUseBtnSprToRecover(bool bRecover)
    {
        if (m_UseBtnSpr) m_UseBtnSpr.spriteName = bRecover ? "Btn_Recover" : "Btn_Use";
    }

    public void OnAutoSpriteStateChange()
    {
        // Shows the recover sprite while HP is below max and the use sprite at full HP.
        if (m_UseBtnSpr && WL.InGamePlayer != null) ChangeUseBtnSprToRecover(WL.InGamePlayer.Hp < WL.InGamePlayer.MaxHp);
    }

    public void InFight(bool bInFight)
    {
        m_bInFight = bInFight;
        // Exactly one of the two marquees is active at a time.
        g_Func.SetGOActive(m_MarqueeMsgForm, !bInFight);
        g_Func.SetGOActive(m_MarqueeMsgFormForFight, bInFight);
        if (!bInFight) return;
        // 戰鬥場景也有主介面 (戰鬥底座對齊它的按鈕, 戰鬥野餐盒用它的物品彈窗); 換場景時表單物件已隨舊場景消失
        Appear();
        PopInfoClose();
    }

    public void SetInvitePKObjActive(bool bActive) { g_Func.SetGOActive(m_InvitePKObj, bActive); }

    public void SetSearchingPKTargetObjActive(bool bActive) { g_Func.SetGOActive(m_SearchingPKObj, bActive); }

    public void SetPKBtnStatus(UIButtonColor.State eState)
    {
        if (m_BtnPK) m_BtnPK.SetState(eState, true);
    }

    public void SetOrganSocialRedHint(bool bShow, int iNum)
    {
        g_Func.SetGOActive(m_OrganRedHint, bShow);
        if (m_LabOrganHintNum) m_LabOrganHintNum.text = iNum.ToString();
    }

    /// <summary>
    /// 組織有待審核申請時顯示提示
    /// </summary>
    public void RefreshOrganGreenHint()
    {
        int iNum = WL.GameManager != null && WL.GameManager.OrganManager != null ? WL.GameManager.OrganManager.ApplyJoinOrgNum : 0;
        SetOrganSocialRedHint(iNum > 0, iNum);
    }

    public void SetStateRewardHint()
    {
        COrgOccupiedBattleMgr cMgr = WL.GameManager != null ? WL.GameManager.OrgOccupiedBattleMgr : null;
        g_Func.SetGOActive(m_StateRewardHint, cMgr != null && cMgr.CheckRewardNotGet());
    }

    public void SetBtnSiegeWarActive()
    {
        COrgOccupiedBattleMgr cMgr = WL.GameManager != null ? WL.GameManager.OrgOccupiedBattleMgr : null;
        g_Func.SetGOActive(m_BtnSiegeWar, cMgr != null && !cMgr.mbActivityNoOpen);
    }
    #endregion

    #region 刮刮卡
    public void SetLotteryBtnActive(bool bActive) { g_Func.SetGOActive(m_LotteryBtn, bActive); }

    public void SetLotteryBtnRedHint(bool bShow, byte byNum)
    {
        g_Func.SetGOActive(m_LotteryRedHint, bShow);
        if (m_LabLotteryHintNum) m_LabLotteryHintNum.text = byNum.ToString();
    }

    public void SetLotteryRemainInfo(string strInfo)
    {
        if (m_LabLotteryRemain) m_LabLotteryRemain.text = strInfo;
    }

    public void SetLightLotteryBtnPic() { if (m_LotteryBtnSpr) m_LotteryBtnSpr.spriteName = "Btn_Lottery_Light"; }

    public void SetDarkLotteryBtnPic() { if (m_LotteryBtnSpr) m_LotteryBtnSpr.spriteName = "Btn_Lottery_Dark"; }

    /// <summary>
    /// 按鈕閃爍次數: 每次亮暗各一
    /// </summary>
    public void SetLotteryBtnAnimPlayTimes(int iTimes)
    {
        // Each flash is two steps, light then dark. For example, 3 flashes gives 6 steps fired at
        // 0, 0.3 … 1.5 s. Any running blink is cancelled first so restarts do not stack, and 0 or
        // less just stops it.
        m_iLotteryAnimTimes = iTimes * 2;
        CancelInvoke("DoLotteryBtnAnim");
        if (m_iLotteryAnimTimes > 0) InvokeRepeating("DoLotteryBtnAnim", 0f, 0.3f);
    }

    private void DoLotteryBtnAnim()
    {
        // Even counts show light and odd counts show dark. Tracing 6 gives light, dark, light,
        // dark, light, dark, so the button always ends dark.
        if (m_iLotteryAnimTimes % 2 == 0) SetLightLotteryBtnPic();
        else SetDarkLotteryBtnPic();
        if (--m_iLotteryAnimTimes <= 0) CancelInvoke("DoLotteryBtnAnim");
    }
    #endregion

    #region 副本
    public void SetDupBunActive(bool bActive) { g_Func.SetGOActive(m_DupBtn, bActive); }

    public void SetDupHintActive(bool bActive) { g_Func.SetGOActive(m_DupHint, bActive); }

    /// <summary>
    /// 副本可進入且尚未看過提示時顯示紅點
    /// </summary>
    public void CheckDupAndShowRedHint(ushort wSceneNo)
    {
        // After a save, an already recorded scene stays quiet. A new scene shows the dot and
        // clears the saved flag, so until the next save any scene, old or new, shows it again.
        if (m_bDupRedHintSaved && m_DupRedHintScenes.Contains(wSceneNo)) return;
        if (!m_DupRedHintScenes.Contains(wSceneNo)) m_DupRedHintScenes.Add(wSceneNo);
        m_bDupRedHintSaved = false;
        SetDupHintActive(true);
    }

    public void SaveDupRedHintStatus()
    {
        // Marks every recorded scene as seen and hides the dot.
        m_bDupRedHintSaved = true;
        SetDupHintActive(false);
    }

    /// <summary>
    /// 副本中顯示討伐目標進度(已討伐/目標數)
    /// </summary>
    public void SetDupEnemynameinfo()
    {
        Cplayer cPlayer = WL.InGamePlayer;
        CDuplicationManager cDup = WL.GameManager != null ? WL.GameManager.DuplicationManager : null;
        // The label appears only with a player, a manager, a kill table and a playing status;
        // otherwise it is hidden.
        bool bShow = cPlayer != null && cDup != null && cDup.DupDetail.KillNum != null
            && cPlayer.DupStatus.Status == (byte)E_DmStatus.Playing;
        g_Func.SetGOActive(m_DupEnemyName, bShow);
        if (!bShow || !m_LabDupEnemyName) return;
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        ushort[,] aryKill = cDup.DupDetail.KillNum;
        // Rows whose column 1 is 0 are skipped. Each other row prints column 1, a space, then
        // column 3 and column 2 around a slash; for example, row {x, 7, 10, 4} becomes "7 4/10".
        for (int ii = 0; ii < aryKill.GetLength(0); ii++)
        {
            if (aryKill[ii, 1] == 0) continue;
            sb.Append(aryKill[ii, 1]).Append(' ').Append(aryKill[ii, 3]).Append('/').Append(aryKill[ii, 2]).Append('\n');
        }
        // The trailing newline from the last row is kept.
        m_LabDupEnemyName.text = sb.ToString();
    }
    #endregion
}
