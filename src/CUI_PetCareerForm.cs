/*
 * Previews a pet's career change in a two-column comparison window and sends the server requests
 * to reroll the attribute bonuses and to confirm the change. OnCreateDo binds the close and
 * confirm buttons and builds both columns, each with a hidden preview model. CheckGrowNpcAndAppear
 * or CheckNoGrowNpcAndAppear picks a validation check before calling Appear; when
 * OnShowStateChange sees the form visible, OnAppearDo runs that check. The check fills the old and
 * new pet IDs, which SetPetInfo and SetAttrInfo draw from, and then DoRandAttr sends a request.
 * The pet slot, bag slot and item-use data all come from the shared PetCareerManager, and
 * DoDisappear clears both the IDs and that manager's item data.
 */
using Game.Connect;
using Game.Const;
using Game.Data;
using Game.Type;
using Game.Utility;
using UnityEngine;

public class CUI_PetCareerForm : CBaseForm
{
    #region 常量

    /// <summary>
    /// Number of comparison columns: index 0 is the left column (pet before the change) and index 1
    /// the right column (pet after). The string constants below are child object names looked up
    /// under the form or under a column's transform.
    /// </summary>
    private const byte C_MaxRoleCount = 2;           //宠物对比栏中角色最大数
    private const string C_Btn_Close = "Btn_Close";
    private const string C_Btn_determine = "Btn_determine";
    private const string C_LPet = "LPet";
    private const string C_RPet = "RPet";
    private const string C_CareerIcon = "CareerIcon";
    private const string C_Label_Name = "Label_Name";
    private const string C_Label_Lv = "Label_Lv";
    private const string C_Role_rivet = "Role_rivet";
    private const string C_Btn_RandAttr = "Btn_RandAttr";

    private const string C_Label_STR = "Label_STR";
    private const string C_Label_CON = "Label_CON";
    private const string C_Label_INT = "Label_INT";
    private const string C_Label_WIS = "Label_WIS";
    private const string C_Label_AGI = "Label_AGI";
    private const string C_Label_ExtraSTR = "Label_ExtraSTR";
    private const string C_Label_ExtraCON = "Label_ExtraCON";
    private const string C_Label_ExtraINT = "Label_ExtraINT";
    private const string C_Label_ExtraWIS = "Label_ExtraWIS";
    private const string C_Label_ExtraAGI = "Label_ExtraAGI";

    #endregion

    #region 变量


    /// <summary>
    /// 宠物转职管理器
    /// </summary>
    private CPetCareerManager cPetCareerManager;
    /// <summary>
    /// Caches the game manager's PetCareerManager on the first access where it exists. It returns
    /// null until then, and once cached it is never re-read.
    /// </summary>
    private CPetCareerManager PetCareerManager
    {
        get
        {
            if (cPetCareerManager == null && WL.GameManager != null && WL.GameManager.PetCareerManager != null)
            {
                cPetCareerManager = WL.GameManager.PetCareerManager;
            }
            return cPetCareerManager;
        }
    }

    /// <summary>
    /// 角色玩家
    /// </summary>
    private Cplayer m_cplayer;
    /// <summary>
    /// Caches WL.InGamePlayer on the first access that finds it non-null. Until then it stays null
    /// and the callers bail out.
    /// </summary>
    private Cplayer cplayer
    {
        get
        {
            if (m_cplayer == null)
            {
                m_cplayer = WL.InGamePlayer;
            }
            return m_cplayer;
        }
    }
    /// <summary>
    /// 宠物索引
    /// </summary>
    private byte byFNpcIdx = 0;
    /// <summary>
    /// Unlike the cached properties, this re-reads the pet slot from PetCareerManager on every
    /// access. It yields 0 when the manager is missing, so every lookup follows the manager's
    /// current selection.
    /// </summary>
    private byte FNpcIdx
    {
        get
        {
            byFNpcIdx = 0;
            if (PetCareerManager != null)
            {
                byFNpcIdx = PetCareerManager.FNpcIdx;
            }
            return byFNpcIdx;
        }
    }

    private UIButton m_Btn_Close = null;
    private UIButton m_Btn_determine = null;

    /// <summary>
    /// These are filled by CheckGrowNpcCanAppear or CheckNoGrowNpcCanAppear, read by OnAppearDo,
    /// and reset to 0 in DoDisappear. A modeling ID of 0 means the pet has no model separate from
    /// its NPC ID.
    /// </summary>
    private ushort m_OldNpcID = 0;    //检测前npc-基础npc
    private ushort m_OldModelingID = 0;    //检测前npc-模型npc
    private ushort m_NewNpcID = 0;    //检测后npc

    /// <summary>
    /// Widget and preview-model references for one comparison column, all filled by LinkRoleObj.
    /// The Extra labels are only written for the right-hand column, where they show the bonus.
    /// </summary>
    public class CRoleObjInfo
    {
        public Transform ParentObj;      //挂接点对象
        public UISprite CareerIcon;      //头像资源
        public UILabel Label_Name;       //宠物名字
        public UILabel Label_Lv;         //宠物等级
        public UISprite Role_rivet;      //宠物挂接点
        public UIButton Btn_RandAttr;    //宠物随机属性
        public CNpcAction m_NpcAction = null;  //fnpc对象
        public UILabel Label_STR;        //基础属性-力量
        public UILabel Label_CON;        //基础属性-体力
        public UILabel Label_INT;        //基础属性-智慧
        public UILabel Label_WIS;        //基础属性-意志
        public UILabel Label_AGI;        //基础属性-灵活
        public UILabel Label_ExtraSTR;
        public UILabel Label_ExtraCON;
        public UILabel Label_ExtraINT;
        public UILabel Label_ExtraWIS;
        public UILabel Label_ExtraAGI;
        public CRoleObjInfo()
        {
            ParentObj = null;
            CareerIcon = null;
            Label_Name = null;
            Label_Lv = null;
            Role_rivet = null;
            m_NpcAction = null;
            Label_STR = null;
            Label_CON = null;
            Label_INT = null;
            Label_WIS = null;
            Label_AGI = null;

            Label_ExtraSTR = null;
            Label_ExtraCON = null;
            Label_ExtraINT = null;
            Label_ExtraWIS = null;
            Label_ExtraAGI = null;
        }
    };
    /// <summary>
    /// The entries stay null until OnCreateDo allocates them, which is why SetPetInfo and
    /// SetAttrInfo check for null.
    /// </summary>
    private CRoleObjInfo[] m_RoleObjInfoList = new CRoleObjInfo[C_MaxRoleCount];

    /// <summary>
    /// Parameterless validation returning whether the form may show. HandleCheckCanAppear holds the
    /// check that OnAppearDo runs next.
    /// </summary>
    private delegate bool ConcatStrings();  //检测是否激活界面
    private ConcatStrings HandleCheckCanAppear;  //检测是否激活界面

    #endregion

    #region 属性

    /// <summary>
    /// 窗口
    /// </summary>
    public override string MyObjName
    {
        get
        {
            return "Form_PetCareer";
        }
    }

    #endregion

    #region 响应函数

    /// <summary>
    /// 窗口创建
    /// </summary>
    public override void OnCreateDo()
    {
        // Without the instantiated UI object there is nothing to bind, so the buttons and columns
        // stay null.
        if (FShowObj == null)
        {
            return;
        }

        Transform tf = null;

        //关闭窗口
        m_Btn_Close = g_Func.GetChildComponent<UIButton>(FShowObj, C_Btn_Close);
        if (m_Btn_Close != null)
        {
            // Clearing first keeps a repeated OnCreateDo from stacking duplicate click handlers.
            m_Btn_Close.onClick.Clear();
            // NGUI's EventDelegate resolves the handler by method name at runtime, so renaming
            // DoDisappear would silently unhook the button.
            m_Btn_Close.onClick.Add(new EventDelegate(this, "DoDisappear"));
        }

        //接受宠物转职
        m_Btn_determine = g_Func.GetChildComponent<UIButton>(FShowObj, C_Btn_determine);
        if (m_Btn_determine != null)
        {
            m_Btn_determine.onClick.Clear();
            // DoCareer is bound by name the same way and sends the confirm request.
            m_Btn_determine.onClick.Add(new EventDelegate(this, "DoCareer"));
        }

        //宠物转职对比栏
        for (int i = 0; i < C_MaxRoleCount; i++)
        {
            // The columns must be allocated before LinkRoleObj, because LinkRoleObj writes into
            // the entries without checking them for null.
            m_RoleObjInfoList[i] = new CRoleObjInfo();
        }
        //左侧宠物对比栏
        tf = g_Func.GetChildComponent<Transform>(FShowObj, C_LPet);
        // Column 0, the left one, shows the pet as it is now. Column 1 shows the result of the
        // change.
        LinkRoleObj(0, tf);
        //右侧宠物对比栏
        tf = g_Func.GetChildComponent<Transform>(FShowObj, C_RPet);
        LinkRoleObj(1, tf);
    }

    /// <summary>
    /// 窗口激活
    /// </summary>
    public override void OnShowStateChange()
    {
        if (FShowObj == null)
        {
            return;
        }

        // Only the visible transition does work here; the reset on closing happens in DoDisappear.
        if (Visible == true)
        {
            OnAppearDo();
        }
        else
        {
        }

    }

    public void CheckGrowNpcAndAppear()
    {
        // Selects the check for pets listed in gRoleConst.PetArray before showing.
        HandleCheckCanAppear = this.CheckGrowNpcCanAppear;
        Appear();
    }

    public void CheckNoGrowNpcAndAppear()
    {
        // Selects the item-based check that PetCareerManager decides.
        HandleCheckCanAppear = this.CheckNoGrowNpcCanAppear;
        Appear();
    }

    /// <summary>
    /// 激活窗口处理
    /// </summary>
    private void OnAppearDo()
    {
        // With no check chosen, the PetArray check is used. A failed check returns before any
        // column is filled.
        if (HandleCheckCanAppear == null)
        {
            if (!CheckGrowNpcCanAppear())
            {
                return;
            }
        }
        else if (!HandleCheckCanAppear())
        { 
            return; 
        }

        // Both columns pass the old modeling ID, so the right column shows the new NPC ID with the
        // current pet's model override.
        SetPetInfo(0, m_OldNpcID, m_OldModelingID, false);     //左边转职前的宠物
        SetPetInfo(1, m_NewNpcID, m_OldModelingID, true);   //右边转职道具转换后的宠物

        // SetAttrInfo has already run above, so the right column shows whatever bonuses
        // PetCareerManager holds at this moment, and only then is the reroll request sent.
        DoRandAttr();  //自动生成属性变化

        // Resets to the default so a later show without a chosen check uses the PetArray check.
        HandleCheckCanAppear = CheckGrowNpcCanAppear;
    }

    /// <summary>
    /// 显示合法性
    /// </summary>
    private bool CheckGrowNpcCanAppear()
    {
        // It returns false quietly when the player or the pet at FNpcIdx is missing. It returns
        // false and closes the form when the pet fails the rules below. On success it stores the
        // IDs that OnAppearDo displays.
        bool bResult = false;

        int presentID = 0;
        if (cplayer == null)
        {
            return bResult;
        }

        CFollowNpc cFNpc = cplayer.GetFollowNpc(FNpcIdx);
        if (cFNpc == null)
        {
            return bResult;
        }

        // Scans rows 1 to 22 of PetArray, skipping row 0. It matches the pet's ID in column 0 and
        // takes column 1 as the new ID.
        for (int i = 1; i <= 22; i++)
        {
            if (cFNpc.ID == gRoleConst.PetArray[i, 0])
            {
                presentID = gRoleConst.PetArray[i, 1];
                break;
            }
        }

        // Any one of these rejects the pet: no PetArray match, true level under 100 (for example
        // 99), or OldNpcToNewNpc returning 0. That lookup only acts as a gate; the new ID comes
        // from PetArray.
        if ((presentID == 0)
            || (cFNpc.GetAttr(E_AttrKind.TrueLv) < 100)
            || (DataMgrs.NpcData.OldNpcToNewNpc((ushort)cFNpc.ID) == 0))
        {
            DoDisappear();
            return bResult;
        }

        m_NewNpcID = (ushort)presentID;

        //宠物的gid
        m_OldNpcID = (ushort)cFNpc.ID;
        m_OldModelingID = (ushort)cFNpc.ModelingID;
        // A model ID equal to the NPC ID is stored as 0, meaning no separate model.
        if (m_OldModelingID == m_OldNpcID)
        {
            m_OldModelingID = 0;
        }

        bResult = true;

        return bResult;
    }

    /// <summary>
    /// 普通宠物转职的合法性检测
    /// </summary>
    private bool CheckNoGrowNpcCanAppear()
    {
        // PetCareerManager.UseIdx is the bag slot of the item being used. CheckNoGrowNpcCondition
        // decides whether that item may change the pet at FNpcIdx, and a failure closes the form.
        bool bResult = false;

        byte byLevel;
        if (cplayer == null)
        {
            return bResult;
        }
        if (WL.GameManager.PetCareerManager == null)
        {
            return bResult;
        }

        byLevel = WL.GameManager.PetCareerManager.UseIdx;
        if (!WL.GameManager.PetCareerManager.CheckNoGrowNpcCondition(byLevel, FNpcIdx))
        {
            DoDisappear();
            return bResult;
        }

        // Once the condition passes, the pet at FNpcIdx and the item in the bag slot supply the
        // IDs. The new pet ID is the item's PresentID.
        CFollowNpc cFNpc = cplayer.GetFollowNpc(FNpcIdx);
        COneItemData item = DataMgrs.ItemData.GetOneItem(cplayer.Thing[byLevel].ID);

        //宠物的gid
        m_OldNpcID = (ushort)cFNpc.ID;
        m_OldModelingID = (ushort)cFNpc.ModelingID;
        if (m_OldModelingID == m_OldNpcID)
        {
            m_OldModelingID = 0;
        }

        m_NewNpcID = item.PresentID;

        return true;
    }

    /// <summary>
    /// 窗口关闭
    /// </summary>
    public void DoDisappear()
    {
        // Zeroing the IDs makes SetPetInfo skip stale data on a later show. The close button and
        // both checks' failure paths come here.
        m_NewNpcID = 0;
        m_OldNpcID = 0;
        m_OldModelingID = 0;

        if (PetCareerManager != null)
        {
            // Clearing the manager's item data drops the selected bag slot and quantities before
            // the window hides.
            PetCareerManager.ClearUseItemData();
        }
        
        Disappear();
    }

    /// <summary>
    /// 生成属性加成
    /// </summary>
    private void DoRandAttr()
    {
        // Builds the reroll payload. Without an item it is the single byte 1. With an item, the
        // spec type of the item in bag slot UseIdx picks 3 for Item152 or 5 for Item173, followed
        // by the pet slot. Bag slot 0, an empty slot or a missing player returns without sending.
        string strBuff = string.Empty;
        if (PetCareerManager == null)
        {
            return;
        }

        if (!PetCareerManager.IsUseItem)
        {
            strBuff = CBaseConnect.ByteToChar(1);
        }
        else
        {
            byte byLevel = WL.GameManager.PetCareerManager.UseIdx;   //包裹序号索引
            if (byLevel == 0)
            {
                return;
            }

            if (cplayer == null)
            {
                return;
            }

            if (cplayer.Thing[byLevel].ID == 0)
            {
                return;
            }

            // For an item type other than the two below, strBuff stays empty and the message is
            // still sent with an empty payload.
            byte byItemType = DataMgrs.ItemData.GetSpec(cplayer.Thing[byLevel].ID);   //道具类型

            if (byItemType == (byte)SpecItemType.Item152)
            {
                strBuff = CBaseConnect.ByteToChar(3) + CBaseConnect.ByteToChar(FNpcIdx);
            }
            else if (byItemType == (byte)SpecItemType.Item173)
            {
                strBuff = CBaseConnect.ByteToChar(5) + CBaseConnect.ByteToChar(FNpcIdx);
            }
        }

        // DoRandAttr and DoCareer send on the same protocol and subprotocol, so the server tells
        // them apart by the payload's first byte.
        WL.GameManager.FConnect.SedMessage((byte)(ProtocolGS2C.NPCInfo1Runes), (byte)(EResProtocolSub.RunesSubC), strBuff);
    }

    /// <summary>
    /// 宠物转职
    /// </summary>
    private void DoCareer()
    {
        // Builds the confirm payload the same way as DoRandAttr. Without an item it is the single
        // byte 2. With an item it is 4 for Item152 or 6 for Item173, followed by the pet slot, bag
        // slot, UseQuant and UseType. For example, pet slot 1, bag slot 7 and quantity 1 with
        // Item152 give 4, 1, 7, 1, then UseType.
        string strBuff = string.Empty;
        if (PetCareerManager == null)
        {
            return;
        }

        if (!PetCareerManager.IsUseItem)
        {
            strBuff = CBaseConnect.ByteToChar(2);
        }
        else
        {
            byte byLevel = WL.GameManager.PetCareerManager.UseIdx;   //包裹序号索引
            if (byLevel == 0)
            {
                return;
            }

            if (cplayer == null)
            {
                return;
            }

            if (cplayer.Thing[byLevel].ID == 0)
            {
                return;
            }

            byte byItemType = DataMgrs.ItemData.GetSpec(cplayer.Thing[byLevel].ID);   //道具类型

            if (byItemType == (byte)SpecItemType.Item152)
            {
                strBuff = CBaseConnect.ByteToChar(4) + CBaseConnect.ByteToChar(FNpcIdx) + CBaseConnect.ByteToChar(PetCareerManager.UseIdx)
                            + CBaseConnect.ByteToChar(PetCareerManager.UseQuant) + CBaseConnect.ByteToChar(PetCareerManager.UseType);
            }
            else if (byItemType == (byte)SpecItemType.Item173)
            {
                strBuff = CBaseConnect.ByteToChar(6) + CBaseConnect.ByteToChar(FNpcIdx) + CBaseConnect.ByteToChar(PetCareerManager.UseIdx)
                            + CBaseConnect.ByteToChar(PetCareerManager.UseQuant) + CBaseConnect.ByteToChar(PetCareerManager.UseType);
            }
        }

        WL.GameManager.FConnect.SedMessage((byte)(ProtocolGS2C.NPCInfo1Runes), (byte)(EResProtocolSub.RunesSubC), strBuff);
    }

    #endregion

    #region 功能函数

    /// <summary>
    /// 绑定游戏对象
    /// </summary>
    private void LinkRoleObj(int iRoleIdx, Transform transf)
    {
        // An out-of-range index or a missing transform leaves that column's widgets null. The
        // later methods then skip those widgets or show nothing.
        if (iRoleIdx < 0 || iRoleIdx >= C_MaxRoleCount)
        {
            return;
        }
        if (transf == null)
        {
            return;
        }

        // The form's own panel, used below to layer the preview model above it.
        UIPanel cPanel = FShowObj.GetComponent<UIPanel>();

        m_RoleObjInfoList[iRoleIdx].ParentObj = transf;
        m_RoleObjInfoList[iRoleIdx].CareerIcon = g_Func.GetChildComponent<UISprite>(transf.gameObject, C_CareerIcon);
        m_RoleObjInfoList[iRoleIdx].Label_Name = g_Func.GetChildComponent<UILabel>(transf.gameObject, C_Label_Name);
        m_RoleObjInfoList[iRoleIdx].Label_Lv = g_Func.GetChildComponent<UILabel>(transf.gameObject, C_Label_Lv);
        //宠物挂接点
        m_RoleObjInfoList[iRoleIdx].Role_rivet = g_Func.GetChildComponent<UISprite>(transf.gameObject, C_Role_rivet);
        // The rivet sprite is only a position anchor for the model, so it is hidden.
        g_Func.SetGOActive(m_RoleObjInfoList[iRoleIdx].Role_rivet, false);

        //宠物随机属性
        m_RoleObjInfoList[iRoleIdx].Btn_RandAttr = g_Func.GetChildComponent<UIButton>(transf.gameObject, C_Btn_RandAttr);
        if (m_RoleObjInfoList[iRoleIdx].Btn_RandAttr != null)
        {
            m_RoleObjInfoList[iRoleIdx].Btn_RandAttr.onClick.Clear();
            // Both columns' reroll buttons are bound to the same DoRandAttr.
            m_RoleObjInfoList[iRoleIdx].Btn_RandAttr.onClick.Add(new EventDelegate(this, "DoRandAttr"));
        }

        //属性栏属性
        m_RoleObjInfoList[iRoleIdx].Label_STR = g_Func.GetChildComponent<UILabel>(transf.gameObject, C_Label_STR);
        m_RoleObjInfoList[iRoleIdx].Label_CON = g_Func.GetChildComponent<UILabel>(transf.gameObject, C_Label_CON);
        m_RoleObjInfoList[iRoleIdx].Label_INT = g_Func.GetChildComponent<UILabel>(transf.gameObject, C_Label_INT);
        m_RoleObjInfoList[iRoleIdx].Label_WIS = g_Func.GetChildComponent<UILabel>(transf.gameObject, C_Label_WIS);
        m_RoleObjInfoList[iRoleIdx].Label_AGI = g_Func.GetChildComponent<UILabel>(transf.gameObject, C_Label_AGI);
        m_RoleObjInfoList[iRoleIdx].Label_ExtraSTR = g_Func.GetChildComponent<UILabel>(transf.gameObject, C_Label_ExtraSTR);
        m_RoleObjInfoList[iRoleIdx].Label_ExtraCON = g_Func.GetChildComponent<UILabel>(transf.gameObject, C_Label_ExtraCON);
        m_RoleObjInfoList[iRoleIdx].Label_ExtraINT = g_Func.GetChildComponent<UILabel>(transf.gameObject, C_Label_ExtraINT);
        m_RoleObjInfoList[iRoleIdx].Label_ExtraWIS = g_Func.GetChildComponent<UILabel>(transf.gameObject, C_Label_ExtraWIS);
        m_RoleObjInfoList[iRoleIdx].Label_ExtraAGI = g_Func.GetChildComponent<UILabel>(transf.gameObject, C_Label_ExtraAGI);

        // Creates the column's preview pet with no NPC ID; SetPetInfo assigns the real ID and
        // model later.
        m_RoleObjInfoList[iRoleIdx].m_NpcAction = CreateNpcAction();    //创建宠物对象
        if (m_RoleObjInfoList[iRoleIdx].m_NpcAction != null)
        {
            m_RoleObjInfoList[iRoleIdx].m_NpcAction.SetPose(E_Pose.Prepare);
            m_RoleObjInfoList[iRoleIdx].m_NpcAction.SetShowDirection((int)E_Face.Right, null);
            m_RoleObjInfoList[iRoleIdx].m_NpcAction.SetNameShow(false);
            m_RoleObjInfoList[iRoleIdx].m_NpcAction.bUpdateDepth = false;
            if (m_RoleObjInfoList[iRoleIdx].Role_rivet)
            {
                // Moves the model under the rivet's parent at the rivet's local position, so it
                // appears where the placeholder was.
                m_RoleObjInfoList[iRoleIdx].m_NpcAction.transform.parent = m_RoleObjInfoList[iRoleIdx].Role_rivet.transform.parent;
                m_RoleObjInfoList[iRoleIdx].m_NpcAction.transform.localPosition = m_RoleObjInfoList[iRoleIdx].Role_rivet.transform.localPosition;

                UIPanel cCPanel = g_Func.GetComponent<UIPanel>(m_RoleObjInfoList[iRoleIdx].m_NpcAction.gameObject);
                if ((cPanel != null) && (cCPanel != null))
                {
                    // Puts the model's panel 100 above the form's panel, so a form depth of 5
                    // gives 105 and the model draws over the form's widgets.
                    cCPanel.depth = cPanel.depth + 100;
                }
            }

            // The model and the column stay hidden until SetPetInfo activates them for valid data.
            g_Func.SetGOActive(m_RoleObjInfoList[iRoleIdx].m_NpcAction.gameObject, false);
        }

        g_Func.SetGOActive(transf, false);
    }

    /// <summary>
    /// 初始化宠物
    /// </summary>
    private CNpcAction CreateNpcAction()
    {
        // Spawns an empty "PetFNpc" show NPC under the form object, or returns null when the form
        // object is missing.
        CNpcAction cFNpc = null;

        if (FShowObj == null)
        {
            return null;
        }

        string sNpcTypeName = "PetFNpc";

        //创建对象
        if (cFNpc == null)
        {
            cFNpc = CNpcAction.GetShowNpc(null, 0, 0, 0, FShowObj.transform, false, sNpcTypeName);
        }

        return cFNpc;
    }

    /// <summary>
    /// Exposes the form's visibility to outside callers.
    /// </summary>
    public bool GetVisible()
    {
        return Visible;
    }

    /// <summary>
    /// 设置宠物对比数据
    /// </summary>
    /// <param name="iAryIdx">对比栏的位置（0左边。1右边）</param>
    private void SetPetInfo(int iAryIdx, ushort wNpcID, ushort wModelingID, bool bIsNewNpcID)
    {
        // A zero NPC ID skips the column entirely, which happens after DoDisappear has cleared the
        // IDs. FindOne reporting ID 0 is treated as an unknown NPC.
        if (iAryIdx < 0 || iAryIdx >= C_MaxRoleCount)
        {
            return;
        }
        if (wNpcID == 0)
        {
            return;
        }
        if (m_RoleObjInfoList[iAryIdx] == null)
        {
            return;
        }
        if (WL.GameManager == null)
        {
            return;
        }
        if (cplayer == null)
        {
            return;
        }

        // Both columns read the level and attributes from the same current pet at FNpcIdx. Only
        // the displayed NPC data differs between them.
        CFollowNpc cFNpc = cplayer.GetFollowNpc(FNpcIdx);
        if (cFNpc == null)
        {
            return;
        }

        //普通宠物数据
        COneNpcData npcData = DataMgrs.NpcData.FindOne(wNpcID);
        if (npcData.ID == 0)
        {
            return;
        }

        g_Func.SetGOActive(m_RoleObjInfoList[iAryIdx].ParentObj, true);

        //头像
        if (m_RoleObjInfoList[iAryIdx].CareerIcon != null)
        {
            // The icon name comes from the element, so element 3 gives "Icon_Element_3_1". It is
            // only assigned when it differs from the current sprite.
            string strCareerIcon = string.Format("Icon_Element_{0:D}_1", npcData.Element);
            if (!string.Equals(strCareerIcon, m_RoleObjInfoList[iAryIdx].CareerIcon.spriteName))
            {
                g_Func.SetspriteName(m_RoleObjInfoList[iAryIdx].CareerIcon, strCareerIcon);
            }
        }

        //宠物名称
        g_Func.SetLabelShow(m_RoleObjInfoList[iAryIdx].Label_Name, npcData.Name);
        //转职后的宠物等级减少99级
        if (bIsNewNpcID)
        {
            // The new pet's level is Lv + 1 - 100, so a level 120 pet previews as 21.
            g_Func.SetLabelShow(m_RoleObjInfoList[iAryIdx].Label_Lv, (cFNpc.Lv + 1 - 100).ToString());
        }
        else
        {
            g_Func.SetLabelShow(m_RoleObjInfoList[iAryIdx].Label_Lv, cFNpc.Lv.ToString());
        }

        if (m_RoleObjInfoList[iAryIdx].m_NpcAction != null)
        {
            g_Func.SetGOActive(m_RoleObjInfoList[iAryIdx].m_NpcAction.gameObject, true);
            // BeforeStartSet runs before UpdateFNPCInfo, and both receive the NPC ID and modeling
            // ID passed in.
            m_RoleObjInfoList[iAryIdx].m_NpcAction.BeforeStartSet(null, 0, wNpcID, wModelingID, false);
            m_RoleObjInfoList[iAryIdx].m_NpcAction.UpdateFNPCInfo(wNpcID, wModelingID, 0, string.Empty);
        }

        //属性
        SetAttrInfo(iAryIdx, bIsNewNpcID);
    }

    /// <summary>
    /// 设置属性栏信息
    /// </summary>
    public void SetAttrInfo(int iAryIdx, bool bIsNewNpcID)
    {
        // The right column shows each base attribute plus the bonus from
        // PetCareerManager.GetAttrVal, using indexes 0 to 4 in the order STR, CON, INT, WIS, AGI.
        // The left column shows base values only and never writes its Extra labels.
        int iAddVal = 0;
        int iShowVal = 0;

        if (iAryIdx < 0 || iAryIdx >= C_MaxRoleCount)
        {
            return;
        }
        if (m_RoleObjInfoList[iAryIdx] == null)
        {
            return;
        }
        if (WL.GameManager == null)
        {
            return;
        }
        if (PetCareerManager == null)
        {
            return;
        }
        if (cplayer == null)
        {
            return;
        }

        CFollowNpc cFNpc = cplayer.GetFollowNpc(FNpcIdx);
        if (cFNpc == null)
        {
            return;
        }

        if (bIsNewNpcID)
        {
            //力量
            iAddVal = PetCareerManager.GetAttrVal(0);    //力量加成
            // For example, Stg 50 with a bonus of 7 shows "57", and the Extra label shows "(+7)"
            // in red. NGUI color tags switch the color back to white afterwards.
            iShowVal = cFNpc.Stg + iAddVal;
            g_Func.SetLabelShow(m_RoleObjInfoList[iAryIdx].Label_STR, string.Format("{0:D}", iShowVal));
            g_Func.SetLabelShow(m_RoleObjInfoList[iAryIdx].Label_ExtraSTR, string.Format("[FF0000](+{0:D})[FFFFFF]", iAddVal));

            //体力
            iAddVal = PetCareerManager.GetAttrVal(1);    //体力加成
            iShowVal = cFNpc.Con + iAddVal;
            g_Func.SetLabelShow(m_RoleObjInfoList[iAryIdx].Label_CON, string.Format("{0:D}", iShowVal));
            g_Func.SetLabelShow(m_RoleObjInfoList[iAryIdx].Label_ExtraCON, string.Format("[FF0000](+{0:D})[FFFFFF]", iAddVal));

            //智慧
            iAddVal = PetCareerManager.GetAttrVal(2);    //智慧加成
            iShowVal = cFNpc.Int + iAddVal;
            g_Func.SetLabelShow(m_RoleObjInfoList[iAryIdx].Label_INT, string.Format("{0:D}", iShowVal));
            g_Func.SetLabelShow(m_RoleObjInfoList[iAryIdx].Label_ExtraINT, string.Format("[FF0000](+{0:D})[FFFFFF]", iAddVal));

            //意志
            iAddVal = PetCareerManager.GetAttrVal(3);    //意志加成
            iShowVal = cFNpc.Wis + iAddVal;
            g_Func.SetLabelShow(m_RoleObjInfoList[iAryIdx].Label_WIS, string.Format("{0:D}", iShowVal));
            g_Func.SetLabelShow(m_RoleObjInfoList[iAryIdx].Label_ExtraWIS, string.Format("[FF0000](+{0:D})[FFFFFF]", iAddVal));
            
            //灵活
            iAddVal = PetCareerManager.GetAttrVal(4);    //灵活加成
            iShowVal = cFNpc.Agi + iAddVal;
            g_Func.SetLabelShow(m_RoleObjInfoList[iAryIdx].Label_AGI, string.Format("{0:D}", iShowVal));
            g_Func.SetLabelShow(m_RoleObjInfoList[iAryIdx].Label_ExtraAGI, string.Format("[FF0000](+{0:D})[FFFFFF]", iAddVal));
        }
        else
        {
            iShowVal = cFNpc.Stg;
            g_Func.SetLabelShow(m_RoleObjInfoList[iAryIdx].Label_STR, string.Format("{0:D}", iShowVal));

            iShowVal = cFNpc.Con;
            g_Func.SetLabelShow(m_RoleObjInfoList[iAryIdx].Label_CON, string.Format("{0:D}", iShowVal));

            iShowVal = cFNpc.Int;
            g_Func.SetLabelShow(m_RoleObjInfoList[iAryIdx].Label_INT, string.Format("{0:D}", iShowVal));

            iShowVal = cFNpc.Wis;
            g_Func.SetLabelShow(m_RoleObjInfoList[iAryIdx].Label_WIS, string.Format("{0:D}", iShowVal));

            iShowVal = cFNpc.Agi;
            g_Func.SetLabelShow(m_RoleObjInfoList[iAryIdx].Label_AGI, string.Format("{0:D}", iShowVal));
        }
    }

    #endregion
}
