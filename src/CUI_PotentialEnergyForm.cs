/*
 * Lets the player choose themselves or one of up to four follow NPCs and spend a potential item on
 * the chosen target. The screen shows five base attributes with a bonus, a row of flame sprites
 * for the potential level out of 12, and a posed model. OnCreateDo wires the buttons and caches
 * the child widgets once. OnShowStateChange runs OnAppearDo whenever the form becomes visible, and
 * that fills the target slots and resets the display. A slot click writes the target's NPC array
 * index into the potential manager's mNowNo, which DoDetermine checks before sending the use
 * request; m_byPrePotentialEnergy then lets FreshPotentialResult redraw only the flames that
 * changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
// ReSharper disable DelegateSubtraction
// ReSharper disable MemberCanBeMadeStatic.Global
// ReSharper disable InconsistentNaming

public class CUI_PotentialEnergyForm : CBaseForm
{
    /// <summary>
    /// The order matches C_Label_Attr, C_Label_AttrPlus and m_AttrObjsList, because
    /// ShowExtraAttrInfo casts its loop index straight to this enum. Max is the count of real kinds
    /// and serves as the upper guard in GetPlayerInitAttr and GetNpcInitAttr.
    /// </summary>
    public enum E_AttrKind
    {
        STR = 0,
        CON = 1,
        INT = 2,
        WIS = 3,
        AGI = 4,
        Max = 5,
    }
    /// <summary>
    /// Big marks levels already reached and is drawn 10 units higher than its anchor. Small marks
    /// the next level to reach. Each kind also selects its own sprite name prefix.
    /// </summary>
    public enum E_FireKind
    {
        Small = 0,
        Big = 1,
    }
    /// <summary>
    /// There is one entry per list slot. NpcAryIndex indexes tPlayer.Npc, and 0 means the player;
    /// on slots 1-4, 0 marks an empty slot.
    /// </summary>
    public struct rTargetObjs
    {
        public byte NpcAryIndex;
        public UISprite HeadPic;
        public UILabel Name;
        public UILabel Lv;
        public UILabel PotentialLv;
        public UISprite TargetPicBG;
    }
    /// <summary>
    /// SetFireKind receives this struct by value, but FirePic and FirePicAnim are component
    /// references, so changes made through the copy still reach the scene objects.
    /// </summary>
    public struct rFireObjs
    {
        public Vector3 InitPos;
        public UISprite FirePic;
        public UISpriteAnimation FirePicAnim;
    }
    public struct rAttrObjs
    {
        public UILabel CurAttrValue;
        public UILabel NextAddAttrValue;
    }
    /// <summary>
    /// This depth is given to the panels of both the cloned player model and the NPC model.
    /// </summary>
    private const int C_RoleObjDepth = 20010;
    /// <summary>
    /// SetFireKind appends "01" to the prefix for the first frame and hands the bare prefix to
    /// UISpriteAnimation, so each frame must be named prefix plus a frame number.
    /// </summary>
    private const string C_BigFirePicPrefix = "PotentialFire1_";
    private const string C_SmallFirePicPrefix = "PotentialFire2_";

    private const string C_Btn_Close = "Btn_Close";
    private const string C_Btn_Use = "Btn_Use";

    /// <summary>
    /// The placeholder takes the 1-based slot number, so array slot 0 maps to List_1 and slot 4 to
    /// List_5.
    /// </summary>
    private const string C_List_X = "List/List_{0:D}";
    private const string C_List_TargetPicBGName = "List/List_{0:D}/background";
    private const string C_List_HeadPic = "List/List_{0:D}/HeadPic";
    private const string C_List_Label_Name = "List/List_{0:D}/Label_Name";
    private const string C_List_Label_Level = "List/List_{0:D}/Label_Level";
    private const string C_List_Label_Potential = "List/List_{0:D}/Label_Potential";

    /// <summary>
    /// OnCreateDo fills the placeholder with 1..12, so anchor_N holds the flame for potential level
    /// N.
    /// </summary>
    private const string C_FirePicBGName = "List/convey/anchor_{0:D}/Background";

    private const string C_ItemPicBG = "Potential_excitation/input";
    private const string C_ItemQuant = "Potential_excitation/ItemQuant";

    private UISprite m_ItemPic = null;
    private UILabel m_ItemQuant = null;
    /// <summary>
    /// Five slots: slot 0 for the player and slots 1-4 for follow NPCs packed in order by
    /// SetTargetsInfo.
    /// </summary>
    private rTargetObjs[] m_TargetInfoList = new rTargetObjs[5];
    /// <summary>
    /// There are 13 entries so the index equals the potential level (1..12). Entry 0 is never
    /// filled and keeps a null FirePic, which is why every loop over this array starts at 1.
    /// </summary>
    private rFireObjs[] m_rFireObjList = new rFireObjs[13];
    /// <summary>
    /// DoDetermine records the target's level here when it sends a request, and DoClickTarget
    /// resets it to 0. SetAndShowFire compares the current level against it to decide which flames
    /// to redraw.
    /// </summary>
    private byte m_byPrePotentialEnergy = 0;
    private UIAtlas m_PlayerHeadAtlasCopy = null;   // 自身头像克隆的 atlas

    private readonly string[] C_Label_Attr = {
        "Potential_excitation/Label_STR",
        "Potential_excitation/Label_CON",
        "Potential_excitation/Label_INT",
        "Potential_excitation/Label_WIS",
        "Potential_excitation/Label_AGI"
    };
    private readonly string[] C_Label_AttrPlus = {
        "Potential_excitation/Label_STRplus",
        "Potential_excitation/Label_CONplus",
        "Potential_excitation/Label_INTplus",
        "Potential_excitation/Label_WISplus",
        "Potential_excitation/Label_AGIplus"
    };
    private rAttrObjs[] m_AttrObjsList = new rAttrObjs[5];

    /// <summary>
    /// This is a list slot index (0..4), not an NPC array index. It changes only when
    /// SetAndShowAttrObjs accepts a slot.
    /// </summary>
    private int m_iTargetInfoIdx = 0;      //当前选择的对象
    /// <summary>
    /// DoDetermine refuses to send while this is false. It is set in SetAndShowAttrObjs and cleared
    /// only in DoDisappear.
    /// </summary>
    private bool m_bChooseTarget = false;  //是否选择有效对象
    /// <summary>
    /// -1 means no preselection, and 0 preselects the player. Any other value is passed to
    /// FindOrderFNpc in OnAppearDo to find the slot to click.
    /// </summary>
    private int m_iWhoPotential = -1;

    /// <summary>
    /// Both models are parented to FShowObj at this same offset, and only one of them is kept
    /// active at a time.
    /// </summary>
    private readonly Vector3 C_RoleOffsetPos = new Vector3(220f, 0f, 0f);
    private CRoleAction m_RoleAction;
    private UIPanel m_RolePanel;
    private CNpcAction m_NpcAction;
    private UIPanel m_FNpcPanel;

    public override string MyObjName
    {
        get { return "Form_Potential"; }
    }

    public int miWhoPotential
    {
        get
        {
            return m_iWhoPotential;
        }
        set
        {
            m_iWhoPotential = value;
        }
    }

    /// <summary>
    /// Does nothing without FShowObj. Every onClick list is cleared before its handler is added, so
    /// running this again does not stack duplicate handlers.
    /// </summary>
    public override void OnCreateDo()
    {
        if (FShowObj == null) return;

        int i = 0;
        UISprite tmpSprite = null;

        //关闭按钮事件
        UIButton tButton = Game.Utility.g_Func.GetChildComponent<UIButton>(FShowObj, C_Btn_Close);
        if (tButton != null)
        {
            tButton.onClick.Clear();
            // NGUI EventDelegate binds the method by name, so renaming DoDisappear, DoDetermine or
            // DoClickTarget silently breaks the button.
            tButton.onClick.Add(new EventDelegate(this, "DoDisappear"));
        }

        //能量丸投入事件
        tButton = Game.Utility.g_Func.GetChildComponent<UIButton>(FShowObj, C_Btn_Use);
        if (tButton != null)
        {
            tButton.onClick.Clear();
            tButton.onClick.Add(new EventDelegate(this, "DoDetermine"));
        }

        //对象按钮事件和目标头像、名称、等级和潜能等级
        for (i = 0; i < 5; i++)
        {
            // Button and widget paths are 1-based, while the delegate parameter and
            // m_TargetInfoList use the 0-based i.
            int iSN_Idx = i + 1;
            tButton = Game.Utility.g_Func.GetChildComponent<UIButton>(FShowObj, string.Format(C_List_X, iSN_Idx));
            if (tButton != null)
            {
                tButton.onClick.Clear();
                EventDelegate tEvent = new EventDelegate(this, "DoClickTarget");
                // DoClickTarget receives this 0-based slot index as its iAryIdx argument.
                tEvent.parameters[0].value = i;
                tButton.onClick.Add(tEvent);
            }

            // A fresh struct resets NpcAryIndex to 0 before the widget references are filled in.
            m_TargetInfoList[i] = new rTargetObjs();
            m_TargetInfoList[i].HeadPic = Game.Utility.g_Func.GetChildComponent<UISprite>(FShowObj, string.Format(C_List_HeadPic, iSN_Idx));
            m_TargetInfoList[i].Name = Game.Utility.g_Func.GetChildComponent<UILabel>(FShowObj, string.Format(C_List_Label_Name, iSN_Idx));
            m_TargetInfoList[i].Lv = Game.Utility.g_Func.GetChildComponent<UILabel>(FShowObj, string.Format(C_List_Label_Level, iSN_Idx));
            m_TargetInfoList[i].PotentialLv = Game.Utility.g_Func.GetChildComponent<UILabel>(FShowObj, string.Format(C_List_Label_Potential, iSN_Idx));
            m_TargetInfoList[i].TargetPicBG = Game.Utility.g_Func.GetChildComponent<UISprite>(FShowObj, string.Format(C_List_TargetPicBGName, iSN_Idx));
        }

        //火焰图标(锚点)
        for (i = 1; i < m_rFireObjList.Length; i++)
        {
            // Flame anchors are looked up for levels 1..12. A missing anchor, or one without a
            // parent, leaves that entry at its default with a null FirePic, and SetFireKind then
            // skips it.
            tmpSprite = Game.Utility.g_Func.GetChildComponent<UISprite>(FShowObj, string.Format(C_FirePicBGName, i));
            if (tmpSprite != null && tmpSprite.transform.parent != null)
            {
                m_rFireObjList[i] = new rFireObjs();
                // The flame is created as a sibling of the anchor background and shares its atlas.
                // InitPos is saved so SetFireKind can reset the position after a big flame has
                // been lifted.
                m_rFireObjList[i].FirePic = NGUITools.AddChild<UISprite>(tmpSprite.transform.parent.gameObject);
                m_rFireObjList[i].FirePicAnim = m_rFireObjList[i].FirePic.gameObject.AddComponent<UISpriteAnimation>();
                m_rFireObjList[i].InitPos = tmpSprite.transform.localPosition;
                m_rFireObjList[i].FirePic.transform.localPosition = tmpSprite.transform.localPosition;
                m_rFireObjList[i].FirePic.atlas = tmpSprite.atlas;
                Game.Utility.g_Func.SetGOActive(m_rFireObjList[i].FirePic.gameObject, false);
            }
        }

        //潜能丸效果
        tmpSprite = Game.Utility.g_Func.GetChildComponent<UISprite>(FShowObj, C_ItemPicBG);
        if (tmpSprite != null && tmpSprite.transform.parent != null)
        {
            // The item icon is a sibling of the input background, one depth above it and at the
            // same spot. It stays hidden until SetRewardPic gets a nonzero item and quantity.
            m_ItemPic = NGUITools.AddChild<UISprite>(tmpSprite.transform.parent.gameObject);
            if (m_ItemPic != null)
            {
                Game.Utility.g_Func.SetGOActive(m_ItemPic.gameObject, false);
                m_ItemPic.transform.localScale = Vector3.one;
                if (tmpSprite != null)
                {
                    m_ItemPic.depth = tmpSprite.depth + 1;
                    m_ItemPic.transform.localPosition = tmpSprite.transform.localPosition;
                }
            }
        }

        //标题上道具个数
        m_ItemQuant = Game.Utility.g_Func.GetChildComponent<UILabel>(FShowObj, C_ItemQuant);
        // The count label starts blank and SetRewardPic fills it.
        Game.Utility.g_Func.SetLabelShow(m_ItemQuant, string.Empty);

        //五种属性
        for (i = 0; i < m_AttrObjsList.Length; i++)
        {
            m_AttrObjsList[i] = new rAttrObjs();
            m_AttrObjsList[i].CurAttrValue = Game.Utility.g_Func.GetChildComponent<UILabel>(FShowObj, C_Label_Attr[i]);
            m_AttrObjsList[i].NextAddAttrValue = Game.Utility.g_Func.GetChildComponent<UILabel>(FShowObj, C_Label_AttrPlus[i]);
            Game.Utility.g_Func.SetLabelShow(m_AttrObjsList[i].CurAttrValue, string.Empty);
            Game.Utility.g_Func.SetLabelShow(m_AttrObjsList[i].NextAddAttrValue, string.Empty);
        }

        // 显示角色信息
        m_RoleAction = CloneRoleAction();
        if (m_RoleAction != null)
        {
            m_RoleAction.name = "PotentialPlayer";
            m_RoleAction.transform.parent = FShowObj.transform;
            m_RoleAction.transform.localPosition = FShowObj.transform.localPosition + C_RoleOffsetPos;
            m_RoleAction.SetPose(Game.Type.E_Pose.Sit);
            m_RoleAction.SetShowDirection(3);
            m_RoleAction.SetNameShow(false);
            m_RoleAction.bUpdateDepth = false;
            m_RolePanel = Game.Utility.g_Func.GetComponent<UIPanel>(m_RoleAction.gameObject);
            if (m_RolePanel != null)
            {
                m_RolePanel.depth = C_RoleObjDepth;
            }
            Game.Utility.g_Func.SetGOActive(m_RoleAction.gameObject, false);
        }
        // 显示跟随NPC信息
        m_NpcAction = CreateNpcAction();
        if (m_NpcAction != null)
        {
            m_NpcAction.transform.parent = FShowObj.transform;
            m_NpcAction.transform.localPosition = FShowObj.transform.localPosition + C_RoleOffsetPos;
            m_NpcAction.SetNameShow(false);
            m_NpcAction.bUpdateDepth = false;
            m_FNpcPanel = Game.Utility.g_Func.GetComponent<UIPanel>(m_NpcAction.gameObject);
            if (m_FNpcPanel != null)
            {
                m_FNpcPanel.depth = C_RoleObjDepth;
            }
            Game.Utility.g_Func.SetGOActive(m_NpcAction.gameObject, false);
        }
    }

    /// <summary>
    /// 克隆角色
    /// </summary>
    /// <returns></returns>
    private CRoleAction CloneRoleAction()
    {
        CRoleAction trm = null;
        Cplayer tPlayer = WL.InGamePlayer;
        if (tPlayer == null) return null;
        trm = CDupFunc.CloneGameObject<CRoleAction>(tPlayer.Role.gameObject, Vector3.zero);
        WL.GameManager.HumManage.DoDestroyExtraObj(trm);
        return trm;
    }
    /// <summary>
    /// 创建NPC造型
    /// </summary>
    /// <returns></returns>
    private CNpcAction CreateNpcAction()
    {
        CNpcAction trm = null;
        Cplayer tPlayer = WL.InGamePlayer;
        if (tPlayer == null) return null;
        if (FShowObj == null) return null;
        string tStr = "PotentialFNpc";
        if (trm == null)
        {
            trm = CNpcAction.GetShowNpc(null, 0, 0, 0, FShowObj.transform, false, tStr);
        }
        return trm;
    }

    /// <summary>
    /// 显示状态变化
    /// </summary>
    public override void OnShowStateChange()
    {
        if (FShowObj == null) return;

        if (Visible)
        {
            OnAppearDo();
        }
        else
        {
            //do nothing
        }
    }

    /// <summary>
    /// 关闭事件
    /// </summary>
    private void DoDisappear()
    {
        if (WL.GameManager != null && WL.GameManager.PotentialEnergyManager != null)
        {
            WL.GameManager.PotentialEnergyManager.mNowNo = -1;
            WL.GameManager.PotentialEnergyManager.mbyThingGridIdx = 0;
            WL.GameManager.PotentialEnergyManager.mwItemID = 0;
            WL.GameManager.PotentialEnergyManager.mwQuant = 0;
        }
        miWhoPotential = -1;
        m_bChooseTarget = false;

        if (m_RoleAction != null)
        {
            Game.Utility.g_Func.SetGOActive(m_RoleAction.gameObject, false);
        }
        if (m_NpcAction != null)
        {
            Game.Utility.g_Func.SetGOActive(m_NpcAction.gameObject, false);
        }

        Disappear();
    }
    /// <summary>
    /// 投入潜能丸事件
    /// </summary>
    private void DoDetermine()
    {
        Cplayer tPlayer = WL.InGamePlayer;
        if (tPlayer == null) return;
        if (WL.GameManager == null) return;
        if (WL.GameManager.PotentialEnergyManager == null) return;
        byte byPotentialEnergy = 0;
        byte byThingGridIdx = WL.GameManager.PotentialEnergyManager.mbyThingGridIdx;
        int iNowNo = WL.GameManager.PotentialEnergyManager.mNowNo;
        if (!m_bChooseTarget || iNowNo < 0)
        {
            Game.Logic.UIHandle.AC_shortMsgForm.showMsg("请选择使用对象", 1.0f);
            return;
        }
        if (iNowNo == 0)
        {
            byPotentialEnergy = tPlayer.PotentialEnergy;
        }
        else if (tPlayer.Npc[iNowNo] != null && tPlayer.Npc[iNowNo].ID > 0)
        {
            byPotentialEnergy = tPlayer.Npc[iNowNo].PotentialEnergy;
        }
        else
        {
            //do nothing
            return;
        }

        // 12 is the same cap shown as "n/12" in the slot labels and the number of flames.
        if (byPotentialEnergy >= 12)
        {
            Game.Logic.UIHandle.AC_shortMsgForm.showMsg("潜能已达上限", 1.0f);
            return;
        }

        if (tPlayer.Thing[byThingGridIdx].ID == 0)
        {
            Game.Logic.UIHandle.AC_shortMsgForm.showMsg("潜能丸不足", 1.0f);
            return;
        }

        if (tPlayer.Thing[byThingGridIdx].Quant == 0)
        {
            Game.Logic.UIHandle.AC_shortMsgForm.showMsg("所选择的道具个数为零", 1.0f);
            return;
        }

        // With item 34289 a target at level 9 is refused and one at level 10 passes; item 34476
        // needs at least level 7.
        if (tPlayer.Thing[byThingGridIdx].ID == 34289 && byPotentialEnergy < 10)
        {
            Game.Logic.UIHandle.AC_shortMsgForm.showMsg("潜能等级10以上，才能使用", 1.0f);
            return;
        }

        if (tPlayer.Thing[byThingGridIdx].ID == 34476 && byPotentialEnergy < 7)
        {
            Game.Logic.UIHandle.AC_shortMsgForm.showMsg(string.Format("潜能等级{0:D}以上，才能使用", (byte)7), 1.0f);
            return;
        }

        // The payload is two characters: the item's grid index, then the target's NPC array index
        // (0 for the player).
        string tmpNetString = Game.Connect.CBaseConnect.ByteToChar(byThingGridIdx) +
            Game.Connect.CBaseConnect.ByteToChar((byte)iNowNo);
        WL.GameManager.FConnect.SedMessage((byte)23, (byte)126, tmpNetString);

        // Recorded after the request is sent, so FreshPotentialResult's incremental flame redraw
        // can tell whether the level changed.
        m_byPrePotentialEnergy = byPotentialEnergy;
    }

    /// <summary>
    /// 窗口出现事件
    /// </summary>
    private void OnAppearDo()
    {
        if (WL.GameManager == null) return;
        if (WL.GameManager.PotentialEnergyManager == null) return;
        ushort wItemID = WL.GameManager.PotentialEnergyManager.mwItemID;
        ushort wQuant = WL.GameManager.PotentialEnergyManager.mwQuant;
        SetRewardPic(wItemID, wQuant);
        SetTargetsInfo(); //道具出现时，默认给角色本身或其他的潜能输入
        ClearAllFireEffect(); //火焰初始化
        ResetAttrObjs();
        ClearAllFocusTargetEffect();  //焦点回复初始状态
        if(miWhoPotential >= 0)
        {
            Cplayer tPlayer = WL.InGamePlayer;
            if(miWhoPotential == 0)
            {
                DoClickTarget(miWhoPotential);
            }
            else if(tPlayer != null)
            {
                // FindOrderFNpc turns the stored value into the slot index that DoClickTarget
                // expects.
                byte index = tPlayer.FindOrderFNpc(miWhoPotential);
                DoClickTarget(index);
            }
        }
    }
    /// <summary>
    /// 对象按钮事件
    /// </summary>
    /// <param name="iAryIdx"></param>
    private void DoClickTarget(int iAryIdx)
    {
        if (WL.GameManager != null && WL.GameManager.PotentialEnergyManager != null)
        {
            WL.GameManager.PotentialEnergyManager.mNowNo = -1;
        }
        // Resetting to 0 makes the following SetAndShowFire call draw the full row from level 1.
        m_byPrePotentialEnergy = 0;
        ClearAllFireEffect();
        ClearAllFocusTargetEffect();
        SetAndShowAttrObjs(iAryIdx);
        SetAndShowFire(iAryIdx);
        SetFocusTargetEffect(m_iTargetInfoIdx);
    }
    /// <summary>
    /// 刷新潜能结果
    /// </summary>
    public void FreshPotentialResult()
    {
        CFollowNpc tFNpc = null;
        Cplayer tPlayer = WL.InGamePlayer;
        if (tPlayer == null) return;

        //当前角色潜能值
        SetAndShowAttrObjs(m_iTargetInfoIdx);
        SetAndShowFire(m_iTargetInfoIdx, false);

        int iNowNo = -1;
        if (WL.GameManager != null && WL.GameManager.PotentialEnergyManager != null)
        {
            iNowNo = WL.GameManager.PotentialEnergyManager.mNowNo;
        }
        if(iNowNo == 0)
        {
            //刷新USER自身的潜能情况
            SetOneTargetInfo(0, 0, tPlayer.Name, tPlayer.Lv, tPlayer.PotentialEnergy);
        }
        else if (iNowNo > 0)
        {
            //刷新选择跟随NPC的潜能情况
            tFNpc = tPlayer.Npc[iNowNo];
            SetOneTargetInfo(m_iTargetInfoIdx, iNowNo, tFNpc.Name, tFNpc.Lv, tFNpc.PotentialEnergy);
        }
    }
    /// <summary>
    /// 设置潜能丸奖励图和个数
    /// </summary>
    /// <param name="wItemID"></param>
    public void SetRewardPic(ushort wItemID, ushort wQuant)
    {
        if (m_ItemPic == null) return;
        if (m_ItemQuant == null) return;
        if (wItemID == 0 || wQuant == 0)
        {
            Game.Utility.g_Func.SetGOActive(m_ItemPic.gameObject, false);
            Game.Utility.g_Func.SetLabelShow(m_ItemQuant, string.Empty);
            return;
        }

        Game.Utility.g_Func.SetGOActive(m_ItemPic.gameObject, true);
        Game.Utility.g_Func.SetLabelShow(m_ItemQuant, wQuant.ToString());

        ushort SmallPic = Game.Data.DataMgrs.ItemData.GetItemSmallPic(wItemID);
        if (SmallPic < 8000 && SmallPic >= 1000)
        {
            m_ItemPic.atlas = WL.GameManager.AtlasManager.GetAtlas_Item(m_ItemPic, SmallPic);
        }
        m_ItemPic.spriteName = SmallPic.ToString();
        m_ItemPic.MakePixelPerfect();
    }
    /// <summary>
    /// 初始设置所有对象的基本信息
    /// </summary>
    private void SetTargetsInfo()
    {
        int idx = 0;
        CFollowNpc tmpNpc = null;
        Cplayer tPlayer = WL.InGamePlayer;
        if (tPlayer == null) return;

        //清空所有
        for (int i = 0; i < m_TargetInfoList.Length; i++)
        {
            // The NpcAryIndex reset is what lets SetAndShowAttrObjs recognise the slots that are
            // not refilled below as empty.
            m_TargetInfoList[i].NpcAryIndex = 0;
            if (m_TargetInfoList[i].HeadPic != null)
            {
                Game.Utility.g_Func.SetGOActive(m_TargetInfoList[i].HeadPic.gameObject, false);
            }
            Game.Utility.g_Func.SetLabelShow(m_TargetInfoList[i].Name, string.Empty);
            Game.Utility.g_Func.SetLabelShow(m_TargetInfoList[i].Lv, string.Empty);
            Game.Utility.g_Func.SetLabelShow(m_TargetInfoList[i].PotentialLv, string.Empty);
        }

        //USER自身的信息
        SetOneTargetInfo(0, 0, tPlayer.Name, tPlayer.Lv, tPlayer.PotentialEnergy);
        //跟随NPC信息
        for(int i = 1; i <= 4; i++)
        {
            if(tPlayer.Npc[i] != null)
            {
                idx++;
                tmpNpc = tPlayer.Npc[i];
                SetOneTargetInfo(idx, i, tmpNpc.Name, tmpNpc.Lv, tmpNpc.PotentialEnergy);
            }
        }
    }
    /// <summary>
    /// 设置单个对象的基本信息
    /// </summary>
    /// <param name="iAryIdx"></param>
    /// <param name="iNpcAryIdx">角色公用数组中NPC数据的索引，若为0则对象是自身</param>
    /// <param name="name"></param>
    /// <param name="byLv"></param>
    /// <param name="byPotentialLv"></param>
    private void SetOneTargetInfo(int iAryIdx, int iNpcAryIdx, string name, byte byLv, byte byPotentialLv)
    {
        Cplayer tPlayer = WL.InGamePlayer;
        if (tPlayer == null) return;

        if (iAryIdx < 0 || iAryIdx >= m_TargetInfoList.Length)
        {
            return;
        }

        m_TargetInfoList[iAryIdx].NpcAryIndex = (byte)iNpcAryIdx;
        if (m_TargetInfoList[iAryIdx].HeadPic != null)
        {
            if(iNpcAryIdx == 0)
            {
                if (m_TargetInfoList[iAryIdx].HeadPic != null)
                {
                    //BodyOffId != 0 变效 的NPC头像
                    if (tPlayer.BodyOffId == 0)
                    {
                        SetPlayerHeadPic(m_TargetInfoList[iAryIdx].HeadPic);
                    }
                    else
                    {
                        SetFNpcHeadPic(m_TargetInfoList[iAryIdx].HeadPic, tPlayer.BodyOffId);
                    }
                }
            }
            else if(tPlayer.Npc[iNpcAryIdx] != null)
            {
                SetFNpcHeadPic(m_TargetInfoList[iAryIdx].HeadPic, tPlayer.Npc[iNpcAryIdx].ModelingID);
            }
            Game.Utility.g_Func.SetGOActive(m_TargetInfoList[iAryIdx].HeadPic.gameObject, true);
            
        }
        Game.Utility.g_Func.SetLabelShow(m_TargetInfoList[iAryIdx].Name, name);
        Game.Utility.g_Func.SetLabelShow(m_TargetInfoList[iAryIdx].Lv, byLv.ToString());
        Game.Utility.g_Func.SetLabelShow(m_TargetInfoList[iAryIdx].PotentialLv, string.Format("{0:D}/{1:D}", byPotentialLv, 12));
    }
    /// <summary>
    /// 清除所有火焰效果
    /// </summary>
    private void ClearAllFireEffect()
    {
        for(int i = 1; i < m_rFireObjList.Length; i++)
        {
            Game.Utility.g_Func.SetGOActive(m_rFireObjList[i].FirePic.gameObject, false);
        }
    }
    /// <summary>
    /// 清除单个火焰效果
    /// </summary>
    /// <param name="iFireEffectIdx"></param>
    private void ClearOneFireEffect(int iFireEffectIdx)
    {
        if(iFireEffectIdx <= 0 || iFireEffectIdx >= m_rFireObjList.Length)
        {
            return;
        }
        Game.Utility.g_Func.SetGOActive(m_rFireObjList[iFireEffectIdx].FirePic.gameObject, false);
    }
    /// <summary>
    /// 设置USER自身头像
    /// </summary>
    /// <param name="tHeadPic"></param>
    private void SetPlayerHeadPic(UISprite tHeadPic)
    {
        Cplayer tPlayer = WL.InGamePlayer;
        bool bUseShare = true;  //出现潜能后不需要复制自身头像，使用克隆的Role
        if (tPlayer == null) return;
        if (tHeadPic == null) return;
        UIAtlas atlas = CRoleAction.GetHeadPic(tPlayer.Sex, tPlayer.HeadStyle);
        if (tHeadPic.atlas != atlas)
        {
            // Only the copy made here for this sprite is destroyed before the shared atlas is
            // assigned; an atlas the sprite shares with other objects is left alone.
            if (bUseShare && m_PlayerHeadAtlasCopy != null)
            {
                Game.Utility.g_Func.DestroyAndGC(m_PlayerHeadAtlasCopy.gameObject, false, false, false);
            }
            tHeadPic.atlas = atlas;
            tHeadPic.spriteName = "01-1";
            m_PlayerHeadAtlasCopy = Game.Utility.gGameRuleFunc.SetShowInfoHeadPic(tHeadPic, tPlayer.PlayerPallet, bUseShare);
            tHeadPic.MakePixelPerfect();
            tHeadPic.transform.localScale = Vector3.one * 0.4f;
        }
    }
    /// <summary>
    /// 设置跟随NPC头像
    /// </summary>
    /// <param name="tHeadPic"></param>
    /// <param name="wNpcID"></param>
    private void SetFNpcHeadPic(UISprite tHeadPic, ushort wNpcID)
    {
        if (tHeadPic == null)
        {
            return;
        }

        if (wNpcID == 0)
        {
            return;
        }

        int iSmallHeadPic = Game.Data.DataMgrs.NpcData.GetSmallHeadPicNum(wNpcID);
        string tColor = Game.Data.DataMgrs.NpcData.GetColorTable(wNpcID);

        tHeadPic.atlas = WL.GameManager.AtlasManager.GetAtlas_Npc(iSmallHeadPic, tColor);
        if (tHeadPic.atlas == null)
        {
            CBaseRoleAction.DoAtlasDownload(tHeadPic, (ushort)iSmallHeadPic, tColor, Game.Type.E_PrefabUseType.NpcHeadAtlas);
        }
        else
        {
            //默认直接设置为"00-1"，若跟随NPC头像表增加了新造型和色彩，素材没能及时更新，则可能不会正确显示头像
            tHeadPic.spriteName = "00-1";
            tHeadPic.MakePixelPerfect();
        }
    }
    /// <summary>
    /// 设置,显示火焰(iAryIdx对象数组中对应序号)
    /// </summary>
    /// <param name="iAryIdx"></param>
    private void SetAndShowFire(int iAryIdx = 0, bool bInitSet = true)
    {
        CFollowNpc tFNpc = null;
        Cplayer tPlayer = WL.InGamePlayer;
        if (tPlayer == null) return;
        if (iAryIdx < 0 || iAryIdx >= m_TargetInfoList.Length)
        {
            return;
        }

        byte byPotentialEnergy = 0;
        int iNowNo = 0;
        if (WL.GameManager != null && WL.GameManager.PotentialEnergyManager != null)
        {
            iNowNo = WL.GameManager.PotentialEnergyManager.mNowNo;
        }
        if (iNowNo < 0)
        {
            return;
        }
        if (iNowNo == 0)
        {
            byPotentialEnergy = tPlayer.PotentialEnergy;
        }
        else
        {
            tFNpc = tPlayer.GetFollowNpc((byte)iNowNo);
            if (tFNpc != null)
            {
                byPotentialEnergy = tFNpc.PotentialEnergy;
            }
        }
        // Only the flames that changed are redrawn: the flame above the previous level is cleared,
        // then the new top flame turns big and the next one shows small. On a step update, if the
        // energy has not changed since the last request, nothing is redrawn.
        if (!bInitSet && m_byPrePotentialEnergy == byPotentialEnergy)
        {
            return;
        }
        ClearOneFireEffect(m_byPrePotentialEnergy + 1);
        if (bInitSet)
        {
            // A full draw relights every reached level, because DoClickTarget has just cleared all
            // flames.
            for (int i = 1; i <= byPotentialEnergy; i++) 
            {
                SetFireKind(m_rFireObjList[i], E_FireKind.Big);
            }
        }

        //转化为大火焰
        if (byPotentialEnergy > m_byPrePotentialEnergy)
        {
            SetFireKind(m_rFireObjList[byPotentialEnergy], E_FireKind.Big);
        }
        if (byPotentialEnergy < 12)
        {
            SetFireKind(m_rFireObjList[byPotentialEnergy + 1], E_FireKind.Small);
        }
    }
    /// <summary>
    /// Does nothing when the flame or its atlas is missing. The position is reset to InitPos first,
    /// so a flame that switches from big to small drops back to its anchor. The animation restarts
    /// from its first frame and loops at 5 frames per second.
    /// </summary>
    private void SetFireKind(rFireObjs fireObjs, E_FireKind eFireKind)
    {
        if (fireObjs.FirePic == null) return;
        if (fireObjs.FirePic.atlas == null) return;
        Game.Utility.g_Func.SetGOActive(fireObjs.FirePic.gameObject, true);
        fireObjs.FirePic.transform.localPosition = fireObjs.InitPos;
        string namePrefix = C_BigFirePicPrefix;
        if (eFireKind == E_FireKind.Small)
        {
            namePrefix = C_SmallFirePicPrefix;
        }
        else if (eFireKind == E_FireKind.Big)
        {
            fireObjs.FirePic.transform.localPosition = fireObjs.InitPos + new Vector3(0, 10, 0);
        }
        fireObjs.FirePic.spriteName = namePrefix + "01";
        fireObjs.FirePic.MakePixelPerfect();
        fireObjs.FirePicAnim.namePrefix = namePrefix;
        fireObjs.FirePicAnim.framesPerSecond = 5;
        fireObjs.FirePicAnim.loop = true;
        fireObjs.FirePicAnim.ResetToBeginning();
        fireObjs.FirePicAnim.Play();
    }
    /// <summary>
    /// 清除所有焦点选择效果
    /// </summary>
    private void ClearAllFocusTargetEffect()
    {
        for (int i = 0; i < m_TargetInfoList.Length; i++)
        {
            Game.Utility.g_Func.SetspriteNameAndNoSnap(m_TargetInfoList[i].TargetPicBG, "Icon_listunselect");
        }
    }
    /// <summary>
    /// 设置当前对象为焦点
    /// </summary>
    /// <param name="iIdx"></param>
    private void SetFocusTargetEffect(int iIdx)
    {
        if (iIdx >= m_TargetInfoList.Length) return;
        Game.Utility.g_Func.SetspriteNameAndNoSnap(m_TargetInfoList[iIdx].TargetPicBG, "Icon_listselect");
    }
    /// <summary>
    /// 重置五属性数据
    /// </summary>
    private void ResetAttrObjs()
    {
        for(int i = 0; i < m_AttrObjsList.Length; i++)
        {
            Game.Utility.g_Func.SetLabelShow(m_AttrObjsList[i].CurAttrValue, string.Empty);
            Game.Utility.g_Func.SetLabelShow(m_AttrObjsList[i].NextAddAttrValue, string.Empty);
        }
    }
    /// <summary>
    /// 设置,显示五属性加成
    /// </summary>
    /// <param name="iAryIdx"></param>
    private void SetAndShowAttrObjs(int iAryIdx)
    {
        byte byNpcAryIdx = 0;
        Cplayer tPlayer = WL.InGamePlayer;
        if (tPlayer == null) return;
        if (iAryIdx < 0 || iAryIdx >= m_TargetInfoList.Length)
        {
            return;
        }
        if (iAryIdx > 0)
        {
            byNpcAryIdx = m_TargetInfoList[iAryIdx].NpcAryIndex;
            if (byNpcAryIdx == 0)
            {
                if (m_RoleAction != null)
                {
                    Game.Utility.g_Func.SetGOActive(m_RoleAction.gameObject, false);
                }
                if (m_NpcAction != null)
                {
                    Game.Utility.g_Func.SetGOActive(m_NpcAction.gameObject, false);
                }
                return;
            }
            if (byNpcAryIdx > 4)
            {
                return;
            }
        }
        if (WL.GameManager != null && WL.GameManager.PotentialEnergyManager != null)
        {
            WL.GameManager.PotentialEnergyManager.mNowNo = byNpcAryIdx;
        }

        m_bChooseTarget = true;             //选择有效对象
        m_iTargetInfoIdx = iAryIdx;
        if (byNpcAryIdx == 0)
        {
            if (m_RoleAction != null)
            {
                if(tPlayer.BodyOffId > 0 && tPlayer.Sex == 0)
                {
                    //变身情况
                    SetNpcRoleShowInfo(byNpcAryIdx, true);
                }
                else
                {
                    SetPlayerRoleShowInfo();
                }
            }
        }
        else
        {
            SetNpcRoleShowInfo(byNpcAryIdx, false);
        }
        ShowExtraAttrInfo(byNpcAryIdx);
    }
    /// <summary>
    /// Hides the NPC model and strips the clone's equipment. It then applies equipment slots 1-6,
    /// using a slot's Modeling value instead of its ID when Modeling is nonzero, and seats the
    /// clone again facing direction 3.
    /// </summary>
    private void SetPlayerRoleShowInfo()
    {
        ushort iEquipId = 0;
        Cplayer tPlayer = WL.InGamePlayer;
        if (tPlayer == null) return;
        if (m_NpcAction != null)
        {
            Game.Utility.g_Func.SetGOActive(m_NpcAction.gameObject, false);
        }

        if (m_RoleAction != null)
        {
            Game.Utility.g_Func.SetGOActive(m_RoleAction.gameObject, true);
            m_RoleAction.SetEquipShowNone();
            for (int i = 1; i <= 6; i++)
            {
                iEquipId = tPlayer.Equip[i].ID;
                if (tPlayer.Equip[i].Modeling > 0)
                {
                    iEquipId = tPlayer.Equip[i].Modeling;
                }
                m_RoleAction.SetEquip(tPlayer.Sex, iEquipId);
            }
            m_RoleAction.SetPose(Game.Type.E_Pose.Sit);
            m_RoleAction.SetShowDirection(3);
        }
    }
    /// <summary>
    /// In the transformed case it uses the player's BodyOffId, the player's equipment and modeling
    /// 0; otherwise it uses the follow NPC's ID, modeling and equipment. It returns before
    /// activating the model when the NPC is missing or BodyOffId is 0, leaving the NPC model as it
    /// was.
    /// </summary>
    private void SetNpcRoleShowInfo(byte byNpcAryIdx, bool bIsChangeBody)
    {
        ushort ImageID = 0;
        ushort NewModelID = 0; //跟随NPC造型ID
        ushort iFNpcId = 0;
        ushort iModelingId = 0;
        Cplayer tPlayer = WL.InGamePlayer;
        if (tPlayer == null) return;
        CFollowNpc tFNpc;
        byte bygenrekind = 0;
        Game.Type.E_Pose eNpcPose = Game.Type.E_Pose.Sit;
        string colortable;
        Game.Type.Thing.TEquip[] equips = null;
        if (m_RoleAction != null)
        {
            Game.Utility.g_Func.SetGOActive(m_RoleAction.gameObject, false);
        }
        if (m_NpcAction != null)
        {           
            iFNpcId = tPlayer.BodyOffId;
            iModelingId = 0;
            equips = tPlayer.Equip;
            if (!bIsChangeBody)
            {
                tFNpc = tPlayer.GetFollowNpc(byNpcAryIdx);
                if (tFNpc == null)
                {
                    return;
                }
                iFNpcId = (ushort)tFNpc.ID;
                iModelingId = tFNpc.ModelingID;
                equips = tFNpc.Equips;
            }
            else // 变效
            {
                if (iFNpcId == 0)
                {
                    return;
                }
            }
            Game.Utility.g_Func.SetGOActive(m_NpcAction.gameObject, true);

            m_NpcAction.BeforeStartSet(null, 0, iFNpcId, iModelingId, false);

            // A nonzero NPC kind shows the model standing; kind 0 keeps it seated.
            bygenrekind = Game.Data.DataMgrs.NpcData.GetNpcKind(iFNpcId);
            if (bygenrekind != 0)
            {
                eNpcPose = Game.Type.E_Pose.Stand;
            }

            // Equipment slot 3 picks the NPC's displayed model and color table, and its Modeling
            // value takes precedence over its ID.
            if (equips[3].Modeling > 0)
            {
                ImageID = equips[3].Modeling;
            }
            else
            {
                ImageID = equips[3].ID;
            }
            NewModelID = Game.Data.DataMgrs.ItemData.GetFNpcEquipPic(iFNpcId, iModelingId, ImageID);
            colortable = Game.Data.DataMgrs.ItemData.GetFNpcEquipColor(ImageID, iFNpcId, iModelingId);
            m_NpcAction.UpdateFNPCInfo(iFNpcId, iModelingId, NewModelID, colortable);

            m_NpcAction.SetPose(eNpcPose);
            m_NpcAction.SetShowDirection(3);
        }
    }
    /// <summary>
    /// For each of the five attributes it shows the base value and "+bonus", where the bonus comes
    /// from GetPotential for the target's level and is the same for all five. For example, a total
    /// STR of 50 with a bonus of 6 shows "44" and "+6". A missing NPC leaves the labels unchanged.
    /// </summary>
    private void ShowExtraAttrInfo(byte byNpcAryIdx)
    {
        int iSrcAttrValue = 0;
        int iAddAttrValue = 0;
        CFollowNpc tFNpc;
        Cplayer tPlayer = WL.InGamePlayer;
        bool bSetResult = false;
        if (tPlayer == null) return;
        for (int i = 0; i < m_AttrObjsList.Length; i++)
        {
            if (byNpcAryIdx == 0)
            {
                iSrcAttrValue = GetPlayerInitAttr((E_AttrKind)i);
                iAddAttrValue = CPotentialEnergyManager.GetPotential(tPlayer.PotentialEnergy);
                bSetResult = true;
            }
            else
            {
                tFNpc = tPlayer.GetFollowNpc(byNpcAryIdx);
                if (tFNpc != null)
                {
                    iSrcAttrValue = GetNpcInitAttr(tFNpc, (E_AttrKind)i);
                    iAddAttrValue = CPotentialEnergyManager.GetPotential(tFNpc.PotentialEnergy);
                    bSetResult = true;
                }
            }
            if (bSetResult)
            {
                Game.Utility.g_Func.SetLabelShow(m_AttrObjsList[i].CurAttrValue, iSrcAttrValue.ToString());
                if (iAddAttrValue > 0)
                {
                    Game.Utility.g_Func.SetLabelShow(m_AttrObjsList[i].NextAddAttrValue, "+" + iAddAttrValue.ToString());
                }
                else
                {
                    Game.Utility.g_Func.SetLabelShow(m_AttrObjsList[i].NextAddAttrValue, string.Empty);
                }
            }
        }
    }
    /// <summary>
    /// Returns the attribute with the potential bonus removed, clamped at 0. For example, GetAttr 3
    /// with a bonus of 5 gives -2, which is returned as 0. It returns 0 when there is no player or
    /// the kind is Max or higher.
    /// </summary>
    public static int GetPlayerInitAttr(E_AttrKind eAttrKind)
    {
        int iSrcAttrValue = 0;
        Cplayer tPlayer = WL.InGamePlayer;
        if (tPlayer == null) return iSrcAttrValue;
        if ((int)eAttrKind >= (int)E_AttrKind.Max) return iSrcAttrValue;
        int iAddAttrValue = CPotentialEnergyManager.GetPotential(tPlayer.PotentialEnergy);
        switch (eAttrKind)
        {
            case E_AttrKind.STR:
                {
                    iSrcAttrValue = tPlayer.GetAttr(Game.Type.E_AttrKind.Str) - iAddAttrValue;
                }
                break;
            case E_AttrKind.CON:
                {
                    iSrcAttrValue = tPlayer.GetAttr(Game.Type.E_AttrKind.Con) - iAddAttrValue;
                }
                break;
            case E_AttrKind.INT:
                {
                    iSrcAttrValue = tPlayer.GetAttr(Game.Type.E_AttrKind.Int) - iAddAttrValue;
                }
                break;
            case E_AttrKind.WIS:
                {
                    iSrcAttrValue = tPlayer.GetAttr(Game.Type.E_AttrKind.Wis) - iAddAttrValue;
                }
                break;
            case E_AttrKind.AGI:
                {
                    iSrcAttrValue = tPlayer.GetAttr(Game.Type.E_AttrKind.Agi) - iAddAttrValue;
                }
                break;
        }
        if (iSrcAttrValue < 0)
        {
            //极限值
            iSrcAttrValue = 0;  
        }
        return iSrcAttrValue;
    }
    /// <summary>
    /// Same rule as GetPlayerInitAttr but for the given follow NPC, returning 0 for a null NPC or a
    /// kind of Max or higher.
    /// </summary>
    public static int GetNpcInitAttr(CFollowNpc cNpc, E_AttrKind eAttrKind)
    {
        int iSrcAttrValue = 0;
        if (cNpc == null) return iSrcAttrValue;
        if ((int)eAttrKind >= (int)E_AttrKind.Max) return iSrcAttrValue;
        int iAddAttrValue = CPotentialEnergyManager.GetPotential(cNpc.PotentialEnergy);
        switch (eAttrKind)
        {
            case E_AttrKind.STR:
                {
                    iSrcAttrValue = cNpc.GetAttr(Game.Type.E_AttrKind.Str) - iAddAttrValue;
                }
                break;
            case E_AttrKind.CON:
                {
                    iSrcAttrValue = cNpc.GetAttr(Game.Type.E_AttrKind.Con) - iAddAttrValue;
                }
                break;
            case E_AttrKind.INT:
                {
                    iSrcAttrValue = cNpc.GetAttr(Game.Type.E_AttrKind.Int) - iAddAttrValue;
                }
                break;
            case E_AttrKind.WIS:
                {
                    iSrcAttrValue = cNpc.GetAttr(Game.Type.E_AttrKind.Wis) - iAddAttrValue;
                }
                break;
            case E_AttrKind.AGI:
                {
                    iSrcAttrValue = cNpc.GetAttr(Game.Type.E_AttrKind.Agi) - iAddAttrValue;
                }
                break;
        }
        if (iSrcAttrValue < 0)
        {
            iSrcAttrValue = 0;
        }
        return iSrcAttrValue;
    }
    /// <summary>
    /// 刷新潜能丸道具个数
    /// </summary>
    /// <param name="byThingGridIdx"></param>
    public void FreshItemQuant(byte byThingGridIdx)
    {
        Cplayer tPlayer = WL.InGamePlayer;
        if (tPlayer == null) return;
        if (byThingGridIdx == 0) return;
        if (byThingGridIdx >= tPlayer.Thing.Length) return;
        ushort wItemID = WL.GameManager.PotentialEnergyManager.mwItemID;
        byte byRecordThingIdx = WL.GameManager.PotentialEnergyManager.mbyThingGridIdx;
        if (byThingGridIdx == byRecordThingIdx)
        {
            if (tPlayer.Thing[byThingGridIdx].ID == wItemID)
            {
                SetRewardPic(wItemID, tPlayer.Thing[byThingGridIdx].Quant);
                WL.GameManager.PotentialEnergyManager.mwQuant = tPlayer.Thing[byThingGridIdx].Quant;
            }
            else
            {
                //不存在时、之前的MsgBox确定时做了处理
                SetRewardPic(0, 0);
                WL.GameManager.PotentialEnergyManager.mbyThingGridIdx = 0;
                WL.GameManager.PotentialEnergyManager.mwItemID = 0;
                WL.GameManager.PotentialEnergyManager.mwQuant = 0;
            }
        }
    }

    /// <summary>
    /// Reports the base form's Visible flag.
    /// </summary>
    public bool GetVisible()
    {
        return Visible;
    }
}
