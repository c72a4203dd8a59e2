/*
 * Builds and updates the battle status display: a grid with one status entry per fighter, cloned
 * from a template entry, and a panel showing the local player's HP, SP, EXP and gold. Awake finds
 * child widgets by name, turns the template into the local player's entry, and hides the grid and
 * panel until InFight(true). Entries are held in StatusList, a CStatusInfo per player ID. A
 * substitute NPC (a fighter whose MasterID is nonzero) has no entry of its own and is drawn in a
 * sub-section of its master's entry. The refresh methods read COneFighterInfo from the fight
 * manager and turn it into bar fills and labels. OnDestroy destroys the CStatusInfo instances and
 * any head atlases cloned for portraits.
 */
using UnityEngine;
using System.Collections.Generic;
using Game.Logic;
using Game.Utility;
using Game.Type;
using Game.Type.Role;
using Game.Data;

public class CFightStatusUI : MonoBehaviour 
{
    /// <summary>
    /// Grid that holds every status entry; it sorts alphabetically, so each entry's GameObject name
    /// decides its place.
    /// </summary>
    private UIGrid                  m_Grid_Status;
    /// <summary>
    /// Template entry: it becomes the local player's entry in OnCreateDo, and AddPlayer clones it
    /// for every later fighter.
    /// </summary>
    private GameObject              m_FightStatus_Player;
    private GameObject              m_Panel_PlayerInfo;   // 玩家已有的界面组建,SP,HP
    private UILabel                 m_Label_PlayerHP;
    private UILabel                 m_Label_PlayerSP;
    private UILabel                 m_Label_PlayerExp;
    private UISprite                m_Bar_PlayerExp;
    private UILabel                 m_Label_PlayerGold;
    private UIButton                m_Btn_AutoPlay;
    private UIButton                m_Btn_Fettle;         // 战斗提升

    /// <summary>
    /// Keyed by player ID. A substitute NPC is never a key here; its UI is reached through its
    /// master's ID.
    /// </summary>
    private Dictionary<int, CStatusInfo>                StatusList      = new Dictionary<int, CStatusInfo>();
    /// <summary>
    /// Enumerator kept as a field and reused by ClearAllStatus.
    /// </summary>
    private Dictionary<int, CStatusInfo>.Enumerator     FTempStatusListEnu;

    // 每有一个Player加入战场则,iPlayerCount+1
    private int                     iPlayerCount                        = 1;
    
    /// <summary>
    /// GameObjects of head atlases cloned by SetShowInfoHeadPic for portraits; OnDestroy destroys
    /// them.
    /// </summary>
    private List<GameObject> m_CloneAtlasList = new List<GameObject>();
    /// <summary>
    /// Builds the whole UI at creation, so the refresh methods can be called as soon as the
    /// component exists.
    /// </summary>
    private void Awake()
    {
        StatusList.Clear();

        OnCreateDo();
    }
	
	// Update is called once per frame
	void Update () 
    {
	}

    // 初始化GUI组建
    private void OnCreateDo()
    {
        // 状态UI
        Transform obj = transform.FindChild("StatusGrid");
        // Every lookup below is null-checked. A missing child leaves its field null, and later
        // methods skip that widget.
        if (obj != null)
        {
            m_Grid_Status = obj.gameObject.GetComponent<UIGrid>();
            if (m_Grid_Status != null)
            {
                // 从小到大排序
                m_Grid_Status.sorting = UIGrid.Sorting.Alphabetic;

                // The template entry sits inside the grid, so it is laid out together with its
                // clones.
                obj = m_Grid_Status.transform.FindChild("FightStatus");
                if (obj != null)
                {
                    m_FightStatus_Player = obj.gameObject;
                    // The local player's entry is the template itself, stored under
                    // WL.InGamePlayer.ID.
                    SetUpFightStatus(m_FightStatus_Player, WL.InGamePlayer.ID);
                }
            }
        }

        // The child name is looked up exactly as spelled here.
        obj = transform.FindChild("PlayerStaus");
        if (obj != null)
        {
            m_Panel_PlayerInfo = obj.gameObject;
            obj = m_Panel_PlayerInfo.transform.FindChild("SP");
            if (obj != null)
            {
                m_Label_PlayerSP = obj.gameObject.GetComponent<UILabel>();
                if (m_Label_PlayerSP != null)
                {
                    // Initial text comes from the player record. RefreshSP and RefreshHP later
                    // overwrite it with the fighter's battle values.
                    m_Label_PlayerSP.text = WL.InGamePlayer.Sp.ToString() + @"/" + WL.InGamePlayer.MaxSp.ToString();
                }
            }

            obj = m_Panel_PlayerInfo.transform.FindChild("HP");
            if (obj != null)
            {
                m_Label_PlayerHP = obj.gameObject.GetComponent<UILabel>();
                if (m_Label_PlayerHP != null)
                {
                    m_Label_PlayerHP.text = WL.InGamePlayer.Hp.ToString() + @"/" + WL.InGamePlayer.MaxHp.ToString();
                }
            }

            obj = m_Panel_PlayerInfo.transform.FindChild("EXP");
            if (obj != null)
            {
                m_Label_PlayerExp = obj.gameObject.GetComponent<UILabel>();
                if (m_Label_PlayerExp != null)
                {
                    // The percent is truncated when shown: 0.456 becomes "45%".
                    float _fPercent = Game.Utility.gGameRuleFunc.GetExpBarPercent( WL.InGamePlayer.Exp, WL.InGamePlayer.Lv, WL.InGamePlayer.Degree );
                    m_Label_PlayerExp.text = (int)(_fPercent*100.0f) + "%";

                    obj = m_Label_PlayerExp.gameObject.transform.FindChild("Black");
                    if (obj != null)
                    {
                        m_Bar_PlayerExp = obj.gameObject.GetComponent<UISprite>();
                        // The "Black" sprite covers the part not yet earned, so its fill is the
                        // complement: 0.456 gives 0.544.
                        m_Bar_PlayerExp.fillAmount = 1.0f - _fPercent;
                    }

                }
            }

            obj = m_Panel_PlayerInfo.transform.FindChild("Gold");
            if (obj != null)
            {
                m_Label_PlayerGold = obj.gameObject.GetComponent<UILabel>();
                m_Label_PlayerGold.text = WL.InGamePlayer.Gold.ToString();
            }
        }
        // These calls write the same EXP and gold values again from the player record.
        RefreshExp(WL.InGamePlayer.ID);
        RefreshGold();


        // -- 刚生成先隐藏
        if (m_Grid_Status != null)
        {
            // The grid and panel start hidden; InFight toggles both of them together.
            Game.Utility.g_Func.SetGOActive(m_Grid_Status.gameObject, false);
        }
        if(m_Panel_PlayerInfo != null)
        {
            Game.Utility.g_Func.SetGOActive(m_Panel_PlayerInfo, false);
        }

        // -- 自动战斗按键
        obj = transform.FindChild("Btn_AutoPlay");
        if(obj != null)
        {
            m_Btn_AutoPlay = obj.gameObject.GetComponent<UIButton>();
            if(m_Btn_AutoPlay != null)
            {
                // NGUI binds the handler by method name, so TriggerAppear is called on
                // UI_AutoPlayForm when the button is clicked.
                m_Btn_AutoPlay.onClick.Add(new EventDelegate(UIHandle.UI_AutoPlayForm, "TriggerAppear"));

                // 标志设定可视
                Game.Utility.g_Func.SetGOActive(m_Btn_AutoPlay, Game.Logic.Flags.AutoPlay.IsWorking);
            }
        }
        // -- 提升面板
        obj = transform.FindChild("Btn_Fettle");
        if (obj != null)
        {
            m_Btn_Fettle = obj.gameObject.GetComponent<UIButton>();
            if (m_Btn_Fettle != null)
            {
                // Clicking calls ShowPowerUpList on MainForm. The button is hidden right away and
                // only ShowFettle(true) shows it.
                m_Btn_Fettle.onClick.Add(new EventDelegate(UIHandle.MainForm, "ShowPowerUpList"));

                // 标志设定可视
                Game.Utility.g_Func.SetGOActive(m_Btn_Fettle, false);
            }
        }

    }


    #region 界面数据处理
    // 初始化StatusUI
    private void SetUpFightStatus(GameObject statusObj, int iPID)
    {
        if (statusObj == null) { return; }

        // 查找Player,判断该ID是玩家还是替身NPC
        CBasePlayer tmpPlayer = WL.GameManager.HumManage.FindPlayer(iPID);
        // If the ID is not a player, it is looked up as a fight NPC. If neither lookup finds it,
        // no entry is stored and every later refresh for this ID returns early.
        if (tmpPlayer == null)
        {
            tmpPlayer = WL.GameManager.HumManage.FindFightNPC(iPID);
            if (tmpPlayer == null) { return; }
        }

        // CStatusInfo is a ScriptableObject, so it is destroyed explicitly with DestroyAndGC when
        // it is removed or cleared.
        CStatusInfo statusInfo          = ScriptableObject.CreateInstance<CStatusInfo>();
        statusInfo.StatusObj            = statusObj;

        #region 头像
        Transform checkObj = statusObj.transform.FindChild("Head");
        if (checkObj != null)
        {
            // 颜色、头像表
            UISprite _uiHeadPic = checkObj.gameObject.GetComponent<UISprite>();
            if (_uiHeadPic != null)
            {
                byte tmpSex = tmpPlayer.Sex;
                rPallet tmpPallet = tmpPlayer.PlayerPallet;
                // When BodyOffId is nonzero, the portrait is built from OldSex and OldPallet
                // instead of the current sex and palette.
                if (tmpPlayer.BodyOffId != 0)
                {
                    tmpSex = tmpPlayer.OldSex;
                    tmpPallet = tmpPlayer.OldPallet;
                }

                // 设置头像图
                _uiHeadPic.atlas = CRoleAction.GetHeadPic(tmpSex, tmpPlayer.HeadStyle);
                // A cloned atlas, if one is returned, is recorded so OnDestroy can destroy it.
                UIAtlas clone = gGameRuleFunc.SetShowInfoHeadPic(_uiHeadPic, tmpPallet, true);
                if (clone != null)
                {
                    m_CloneAtlasList.Add(clone.gameObject);
                }

                statusInfo.HeadPic = _uiHeadPic;

                // 闪烁
                checkObj = _uiHeadPic.transform.FindChild("Blink");
                if (checkObj != null)
                {
                    UISprite objBlink = checkObj.gameObject.GetComponent<UISprite>();
                    if (objBlink != null)
                    {
                        // The blink overlay uses the head's atlas, so it draws from the same
                        // portrait.
                        objBlink.atlas = _uiHeadPic.atlas;
                        statusInfo.BlinkPic = objBlink;
                    }

                    TweenAlpha objTween = checkObj.gameObject.GetComponent<TweenAlpha>();
                    if (objTween != null)
                    {
                        // Each entry gets a random 6–8 second blink period, so separate entries do
                        // not blink in step.
                        objTween.duration = Random.Range(6.0f, 8.0f);
                    }

                }
            }
        }
        #endregion

        #region HP,SP表
        checkObj = statusObj.transform.FindChild("Sprite");
        if (checkObj != null)
        {
            GameObject subObj = checkObj.gameObject;
            checkObj = subObj.transform.FindChild("Hp");
            if (checkObj != null)
            {
                UISprite objHP = checkObj.gameObject.GetComponent<UISprite>();
                if (objHP != null)
                {
                    statusInfo.Bar_HP = objHP;
                }
            }
            checkObj = subObj.transform.FindChild("Sp");
            if (checkObj != null)
            {
                UISprite objSP = checkObj.gameObject.GetComponent<UISprite>();
                if (objSP != null)
                {
                    statusInfo.Bar_SP = objSP;
                }
            }
        }
        #endregion

        #region 属性表
        checkObj = statusObj.transform.FindChild("Element");
        if (checkObj != null)
        {
            statusInfo.Element = checkObj.gameObject.GetComponent<UISprite>();
            if (statusInfo.Element != null)
            {
                // The element number goes into the sprite name: element 3 gives
                // "Icon_Element_3_1".
                statusInfo.Element.spriteName = string.Format( "Icon_Element_{0:D}_1", tmpPlayer.Element );
            }
        }
        #endregion

        #region 等级表
        checkObj = statusObj.transform.FindChild("LV");
        if (checkObj != null)
        {
            statusInfo.LV = checkObj.gameObject.GetComponent<UILabel>();
            if (statusInfo.LV != null)
            {
                statusInfo.LV.text = tmpPlayer.Lv.ToString();
            }
        }
        #endregion

        #region 名字表
        checkObj = statusObj.transform.FindChild("Name");
        if (checkObj != null)
        {
            statusInfo.PlayerName = checkObj.gameObject.GetComponent<UILabel>();
            if (statusInfo.PlayerName != null)
            {
                statusInfo.PlayerName.text = tmpPlayer.Name;
            }
        }
        #endregion

        #region 替身NPC信息
        // Sub-section for the master's substitute NPC. It stays hidden until AddFNPC fills it and
        // shows it.
        checkObj = statusObj.transform.FindChild("FNpcStatus");
        if( checkObj != null )
        {
            GameObject objFNPC = checkObj.gameObject;
            statusInfo.FNPCStatus = objFNPC;

            // LV.表
            checkObj = objFNPC.transform.FindChild("Label_Lv");
            if (checkObj != null)
            {
                statusInfo.FNPCLV = checkObj.gameObject.GetComponent<UILabel>();
            }

            // HP
            checkObj = objFNPC.transform.FindChild("Bar_Hp");
            if (checkObj != null)
            {
                statusInfo.Bar_FNPCHP = checkObj.gameObject.GetComponent<UISprite>();
            }

            // SP
            checkObj = objFNPC.transform.FindChild("Bar_Sp");
            if (checkObj != null)
            {
                statusInfo.Bar_FNPCSP = checkObj.gameObject.GetComponent<UISprite>();
            }

            // HeadPic
            checkObj = objFNPC.transform.FindChild("Icon_Head");
            if (checkObj != null)
            {
                statusInfo.FNPCHeadPic = checkObj.gameObject.GetComponent<UISprite>();
            }

            // 重置FNPC StatusIcon字典
            statusInfo.FNPCStatusIconDict.Clear();
            // StatusIconGrid
            checkObj = objFNPC.transform.FindChild("StatusIcon");
            if (checkObj != null)
            {
                statusInfo.FNPCStatusIconGrid = checkObj.gameObject.GetComponent<UIGrid>();
                if (statusInfo.FNPCStatusIconGrid != null)
                {
                    statusInfo.FNPCStatusIconGrid.hideInactive = true;
                    // The hidden icon named "0" is the template that SetStatusIcon clones. It is
                    // stored under key 0 and never shown.
                    checkObj = statusInfo.FNPCStatusIconGrid.transform.FindChild("0");          // 预设原始图示
                    if (checkObj != null)
                    {
                        UISprite objSprite = checkObj.gameObject.GetComponent<UISprite>();
                        objSprite.atlas = WL.GameManager.AtlasManager.GetAtlas_Skills();
                        objSprite.spriteName = string.Empty;
                        g_Func.SetGOActive(objSprite, false);

                        statusInfo.FNPCStatusIconDict.Add(0, objSprite);
                    }
                }
            }

            // 初始时隐藏替身NPC栏位
            Game.Utility.g_Func.SetGOActive(statusInfo.FNPCStatus, false);
        }
        #endregion

        #region 职业图示
        checkObj = statusObj.transform.FindChild("Job");
        if (checkObj != null)
        {
            statusInfo.JobIcon = checkObj.gameObject.GetComponent<UISprite>();
            if (statusInfo.JobIcon != null)
            {
                statusInfo.JobIcon.spriteName = gGameRuleFunc.GetJobSpriteName2(tmpPlayer.Job);
            }
        }
        #endregion

        #region 状态表
        // 重置StatusIcon字典
        statusInfo.StatusIconDict.Clear();
        // StatusIconGrid
        checkObj = statusObj.transform.FindChild("StatusIcon");
        if (checkObj != null)
        {
            statusInfo.StatusIconGrid = checkObj.gameObject.GetComponent<UIGrid>();
            if (statusInfo.StatusIconGrid != null)
            {
                statusInfo.StatusIconGrid.hideInactive = true;
                // Same template arrangement as the substitute section: the hidden icon "0" is
                // stored under key 0 for SetStatusIcon to clone.
                checkObj = statusInfo.StatusIconGrid.transform.FindChild("0");          // 预设原始图示
                if (checkObj != null)
                {
                    UISprite objSprite = checkObj.gameObject.GetComponent<UISprite>();
                    objSprite.atlas = WL.GameManager.AtlasManager.GetAtlas_Skills();
                    objSprite.spriteName = string.Empty;
                    g_Func.SetGOActive(objSprite, false);

                    statusInfo.StatusIconDict.Add(0, objSprite);
                }
            }
        }
        #endregion

        // Dictionary.Add throws if iPID already has an entry, so each ID may be set up only once
        // until it is removed.
        StatusList.Add(iPID, statusInfo);

        // 刷新一下HP, SP
        RefreshHP(iPID);
        // The bars are filled right away from the current fighter info.
        RefreshSP(iPID);
    }

    // 刷新HP
    public void RefreshHP(int iPID)
    {
        // The fighter info decides the target. MasterID 0 means the ID's own entry; otherwise it
        // is the substitute section of the master's entry.
        COneFighterInfo fi = WL.GameManager.FightManage.GetPlayerFighterInfo(iPID);
        if(fi == null){ return; }
        
        CStatusInfo statusInfo          = null;

        if (fi.MasterID == 0)
        {
            if (!StatusList.ContainsKey(iPID)) { return; }
            statusInfo                  = StatusList[iPID];
            if (statusInfo == null) { return; }
            if (statusInfo.Bar_HP == null) { return; }

            // 0.7+0.3 ==> 1.0f  hp满,0.3f  hp为0
            float tmpFill               = (float)fi.HP / (float)fi.MaxHP;
            // The fill is mapped into 0.3–1.0: HP 50/100 gives 0.5, then 0.7×0.5+0.3 = 0.65.
            tmpFill = 0.7f * tmpFill + 0.3f;
            statusInfo.Bar_HP.fillAmount= tmpFill;

            // Only the local player's entry also updates the numeric HP label on the player panel.
            if (iPID == WL.InGamePlayer.ID && m_Label_PlayerHP != null)
            {
                m_Label_PlayerHP.text = fi.HP.ToString() + @"/" + fi.MaxHP.ToString();
            }
        }
        else
        {
            if (!StatusList.ContainsKey(fi.MasterID)) { return; }
            statusInfo = StatusList[fi.MasterID];
            if (statusInfo == null) { return; }
            if (statusInfo.Bar_FNPCHP == null) { return; }

            // The substitute bar uses the plain ratio with no offset: 30/60 gives 0.5. If MaxHP is
            // 0, float division gives NaN or infinity rather than an exception.
            float tmpFill = (float)fi.HP / (float)fi.MaxHP;
            statusInfo.Bar_FNPCHP.fillAmount = tmpFill;
        }

    }

    // 刷新最大HP
    public void RefreshMaxHP(int iPID, int iValue)
    {
        COneFighterInfo fi = WL.GameManager.FightManage.GetPlayerFighterInfo(iPID);
        if (fi != null)
        {
            // This changes no widget. It writes MaxHp into the fight manager at the fighter's
            // column and row, and a later RefreshHP shows the result.
            WL.GameManager.FightManage.SetFighterAttr(fi.Col, fi.Row, E_AttrKind.MaxHp, iValue);
        }
    }

    // 刷新SP
    public void RefreshSP(int iPID)
    {
        // Mirrors RefreshHP with SP fields: it routes by MasterID and uses the 0.3–1.0 mapping
        // only for a fighter's own entry.
        COneFighterInfo fi = WL.GameManager.FightManage.GetPlayerFighterInfo(iPID);
        if (fi == null) { return; }

        CStatusInfo statusInfo = null;

        if (fi.MasterID == 0)
        {
            if (!StatusList.ContainsKey(iPID)) { return; }
            statusInfo = StatusList[iPID];
            if (statusInfo == null) { return; }

            // 0.7+0.3 ==> 1.0f  sp满,0.3f  sp为0
            if (statusInfo.Bar_SP == null) { return; }

            float tmpFill = (float)fi.SP / (float)fi.MaxSP;
            // SP 20/80 gives 0.25, then 0.7×0.25+0.3 = 0.475.
            tmpFill = 0.7f * tmpFill + 0.3f;
            statusInfo.Bar_SP.fillAmount = tmpFill;

            if (iPID == WL.InGamePlayer.ID && m_Label_PlayerSP != null)
            {
                m_Label_PlayerSP.text = fi.SP.ToString() + @"/" + fi.MaxSP.ToString();
            }
        }
        else
        {
            if (!StatusList.ContainsKey(fi.MasterID)) { return; }
            statusInfo = StatusList[fi.MasterID];
            if (statusInfo == null) { return; }

            if (statusInfo.Bar_FNPCSP == null) { return; }

            // Plain ratio for the substitute's SP bar, with no offset.
            float tmpFill = (float)fi.SP / (float)fi.MaxSP;
            statusInfo.Bar_FNPCSP.fillAmount = tmpFill;
        }
    }

    // 刷新EXP显示
    public void RefreshExp(int iPID)
    {
        // Only the local player has an EXP display; any other ID is ignored.
        if (iPID != WL.InGamePlayer.ID) { return; }

        float _fPercent = Game.Utility.gGameRuleFunc.GetExpBarPercent( WL.InGamePlayer.Exp, WL.InGamePlayer.Lv, WL.InGamePlayer.Degree );
        if (m_Label_PlayerExp != null)
        {
            m_Label_PlayerExp.text = (int)(_fPercent*100.0f) + "%";
        }

        if (m_Bar_PlayerExp != null)
        {
            m_Bar_PlayerExp.fillAmount = 1.0f - _fPercent;
        }
    }

    // 刷新金钱显示
    public void RefreshGold()
    {
        // Reads gold from the player record, not from fighter info.
        if (m_Label_PlayerGold != null)
        {
            m_Label_PlayerGold.text = WL.InGamePlayer.Gold.ToString();
        }    
    }
    #endregion //界面数据处理


    #region 界面操作
    // 增加一个玩家
    public void AddPlayer(int iPID)
    {
        // Clones the template under the grid. This needs both m_Grid_Status and
        // m_FightStatus_Player to be set, since neither is null-checked here.
        GameObject obj = NGUITools.AddChild(m_Grid_Status.gameObject, m_FightStatus_Player);
        if (obj == null) { return; }
        // The template may already hold status icons that SetStatusIcon cloned for the local
        // player. Those copies are stripped so the new entry starts with only its hidden "0" icon.
        ClearClonedIcons(obj.transform.FindChild("StatusIcon"));
        ClearClonedIcons(obj.transform.FindChild("FNpcStatus/StatusIcon"));
        // The name gives the entry its place in the alphabetic grid order: the first clone is
        // FightStatus1.
        obj.name = m_FightStatus_Player.name + iPlayerCount;
        obj.transform.localPosition = m_FightStatus_Player.transform.localPosition;
        iPlayerCount++;

        SetUpFightStatus(obj, iPID);
        // Lays the grid out again so the new entry takes its sorted position.
        m_Grid_Status.Reposition();
    }
    // 移除复制来的状态图示,只保留原始图示"0"
    private void ClearClonedIcons(Transform grid)
    {
        if (grid == null) { return; }
        // Walks backward from the last child, so destroying children does not disturb the indices
        // still to be visited.
        for (int i = grid.childCount - 1; i >= 0; --i)
        {
            Transform child = grid.GetChild(i);
            if (child.name != "0")
            {
                g_Func.DestroyAndGC(child.gameObject, false, false);
            }
        }
    }
    // 增加一个替身NPC
    public void AddFNPC(byte byCol, byte byRow)
    {
        // 找出替身NPC的信息
        COneFighterInfo fNPCFightInfo   = WL.GameManager.FightManage.GetFighterInfo( byCol, byRow );
        if(fNPCFightInfo == null){ return; }
        // A MasterID of 0 or less means the fighter is not a substitute, so there is no master
        // entry to fill.
        if (fNPCFightInfo.MasterID <= 0) { return; }
        if(!StatusList.ContainsKey(fNPCFightInfo.MasterID)){ return; }

        // 找出到主玩家状态表
        CStatusInfo statusInfo = StatusList[fNPCFightInfo.MasterID];
        if (statusInfo == null) { return; }

        // LV.
        if( statusInfo.FNPCLV != null )
        {
            statusInfo.FNPCLV.text = fNPCFightInfo.LV.ToString();
        }

        // HP
        if (statusInfo.Bar_FNPCHP != null)
        {
            // Plain HP ratio, the same as in RefreshHP's substitute branch.
            float tmpFill = (float)fNPCFightInfo.HP / (float)fNPCFightInfo.MaxHP;
            statusInfo.Bar_FNPCHP.fillAmount = tmpFill;
        }

        // HeadPic
        if (statusInfo.FNPCHeadPic != null)
        {
            int nAtlasNum = 0;
            // The atlas number and colour table both come from the NPC data for the fighter's
            // PetModelingID.
            nAtlasNum     = Game.Data.DataMgrs.NpcData.GetSmallHeadPicNum(fNPCFightInfo.PetModelingID);
            string atlasColor = Game.Data.DataMgrs.NpcData.GetColorTable(fNPCFightInfo.PetModelingID);
            statusInfo.FNPCHeadPic.atlas = WL.GameManager.AtlasManager.GetAtlas_Npc(nAtlasNum, atlasColor );
            if (statusInfo.FNPCHeadPic.atlas == null)
            {
                // If the atlas is not loaded yet, a download is requested for this sprite.
                CBaseRoleAction.DoAtlasDownload(statusInfo.FNPCHeadPic, (ushort)nAtlasNum, atlasColor, E_PrefabUseType.NpcHeadAtlas, true);
            }

            // The sprite is picked by name from the portrait atlas, then resized to its pixel
            // size.
            statusInfo.FNPCHeadPic.spriteName = "00-1";
            statusInfo.FNPCHeadPic.MakePixelPerfect();
        }

        // 显示FNPC状态表
        Game.Utility.g_Func.SetGOActive(statusInfo.FNPCStatus, true);

    }

    // 移除一个Player
    public void RemovePlayer(int iPID)
    {
        // The fighter info must still exist in the fight manager. If it is already gone, nothing
        // is removed.
        COneFighterInfo fi = WL.GameManager.FightManage.GetPlayerFighterInfo(iPID);
        if(fi == null){ return; }

        // 如果是玩家,则更新StatusUI
        if (fi.MasterID == 0)
        {
            if (!StatusList.ContainsKey(iPID)) { return; }

            if (StatusList[iPID]!=null && StatusList[iPID].StatusObj != null)
            {
                // Destroys the entry's GameObject before the dictionary entry is dropped.
                Game.Utility.g_Func.DestroyAndGC(StatusList[iPID].StatusObj);
            }

            CStatusInfo removedInfo = StatusList[iPID];
            StatusList.Remove(iPID);
            // The ScriptableObject is read before Remove, so it can still be destroyed after it
            // leaves the dictionary.
            Game.Utility.g_Func.DestroyAndGC(removedInfo, false, false);

            // The grid closes the gap left by the destroyed entry.
            m_Grid_Status.Reposition();

            // Player状态栏隐藏
            if (iPID == WL.InGamePlayer.ID)
            {
                Game.Utility.g_Func.SetGOActive(m_Panel_PlayerInfo, false);
            }

        }
            // 如果是替身NPC,则仅隐藏FNPCUI
        else
        {
            // For a substitute, the master's sub-section is only hidden. Its cloned status icons
            // stay in place.
            if (!StatusList.ContainsKey(fi.MasterID)) { return; }
            if (StatusList[fi.MasterID] == null) { return; }
                
            Game.Utility.g_Func.SetGOActive(StatusList[fi.MasterID].FNPCStatus, false);
        }
    }
    // 设置战斗状态显示
    public void InFight( bool bIsInFight )
    {
        if (m_Grid_Status != null)
        {
            // The grid and panel are shown or hidden as a pair.
            Game.Utility.g_Func.SetGOActive(m_Grid_Status.gameObject, bIsInFight);
        }
        if (m_Panel_PlayerInfo != null)
        {
            Game.Utility.g_Func.SetGOActive(m_Panel_PlayerInfo, bIsInFight);

        }

    }
    // 清除所有状态
    public void ClearAllStatus()
    {
        // Destroys only the CStatusInfo instances. The entries' GameObjects are left in the grid.
        FTempStatusListEnu = StatusList.GetEnumerator();
        while (FTempStatusListEnu.MoveNext())
        {
            Game.Utility.g_Func.DestroyAndGC(FTempStatusListEnu.Current.Value, false, false);
        }
        FTempStatusListEnu.Dispose();

        // After this, every refresh call returns early until entries are added again.
        StatusList.Clear();
    }
    #endregion //界面操作


    #region 垃圾回收
    private void OnDestroy()
    {

        // 垃圾回收
        ClearAllStatus();

        // Portrait atlas clones are destroyed after the status entries, each one with its own
        // DestroyAndGC call.
        if (m_CloneAtlasList != null)
        {
            for (int i = 0; i < m_CloneAtlasList.Count; ++i)
            {
                if (m_CloneAtlasList[i] != null)
                {
                    Game.Utility.g_Func.DestroyAndGC(m_CloneAtlasList[i], false, true);
                }
            }
            m_CloneAtlasList.Clear();
        }
    }
    #endregion //垃圾回收

    // 刷新自动战斗标志
    public void RefreshAutoPlay()
    {
        if (m_Btn_AutoPlay != null)
        {
            // Visibility follows the AutoPlay flag whenever this is called.
            Game.Utility.g_Func.SetGOActive(m_Btn_AutoPlay, Game.Logic.Flags.AutoPlay.IsWorking);
        }
    }
    // 设定战斗提升是否可视
    public void ShowFettle(bool bShow)
    {
        if (m_Btn_Fettle != null)
        {
            // Sets whether the power-up button is shown; it starts hidden.
            g_Func.SetGOActive(m_Btn_Fettle, bShow);
        }
    }

    // 设置Icon
    public void SetStatusIcon(int iPID, ushort wSkillID, bool bRemove, bool bNpc)
    {
        // iPID must be an entry key, which means the master's ID. bNpc picks the substitute
        // sub-section instead of the main icon row.
        if (!StatusList.ContainsKey(iPID)) { return; }
        COneSkillData fData = DataMgrs.SkillData.FindOne( wSkillID );
        // A GId of 0 means the skill has no icon to show, so nothing changes.
        if (fData.GId == 0) { return; }

        Dictionary<ushort, UISprite> StatusIconDict;
        UIGrid statusIconGrid;

        CStatusInfo statusInfo      = StatusList[iPID];
        if (bNpc)
        {
            StatusIconDict          = statusInfo.FNPCStatusIconDict;
            statusIconGrid          = statusInfo.FNPCStatusIconGrid;
        }
        else
        {
            StatusIconDict          = statusInfo.StatusIconDict;
            statusIconGrid          = statusInfo.StatusIconGrid;
        }

        // Any icon already shown for this skill is destroyed first. Adding again replaces it
        // instead of duplicating it, and with bRemove set this is the whole effect.
        if (StatusIconDict.ContainsKey(wSkillID) )
        {
            g_Func.DestroyAndGC(StatusIconDict[wSkillID].gameObject, false, false);
            StatusIconDict.Remove(wSkillID);
        }

        if (!bRemove)
        {
            // Clones the hidden template under key 0. If this section has no template, the indexer
            // throws KeyNotFoundException.
            UISprite objClone       = CDupFunc.CloneGameObject<UISprite>(StatusIconDict[0].gameObject, new Vector3(0, 0));
            objClone.name           = wSkillID.ToString();
            // GId 105 gives the sprite name "icon_sk105s".
            objClone.spriteName     = "icon_sk" + fData.GId + "s";
            objClone.depth          = 2;
            g_Func.SetGOActive(objClone.gameObject, true);

            StatusIconDict.Add(wSkillID, objClone);
        }

        // Count includes the template at key 0. The template plus 2 skills (Count 3) keeps a 28
        // cell width; the template plus 3 skills (Count 4) halves it to 14.
        statusIconGrid.cellWidth    = 28f;
        if(StatusIconDict.Count > 3)
        {
            statusIconGrid.cellWidth = 14f;
        }

        // The grid is enabled after the icon set and cell width have changed.
        statusIconGrid.enabled      = true;
    }
}
