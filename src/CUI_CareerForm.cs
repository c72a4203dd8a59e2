/*
 * Runs a two-step career (job) selection window on the base form's shown object, and builds 3D
 * role previews for each choice. OnCreateDo finds the child objects once, wires their click
 * handlers and calls RefreshFormType. RefreshFormType shows one of three panels based on FormType,
 * and creates the player copy and that panel's career previews only the first time they are
 * needed. Each icon click stores its choice in m_eSelect, moves the shared highlight, fills the
 * shared description label and poses the matching preview. Confirm then either moves from the
 * first-tier panel to a second-tier panel, or sends the second-tier choice to the server and
 * closes the form.
 */
using UnityEngine;
using Game.Type;
using Game.Type.Role;
using Game.Connect;
using Game.Logic;
using static WL;

/// <summary>
/// Builds on CBaseForm: it overrides MyObjName, OnCreateDo and OnShowStateChange, and uses the base
/// members m_oShow, Visible, Disappear and m_bCloseDestroyed.
/// </summary>
public class CUI_CareerForm : CBaseForm
{
    //内部类型
    enum E_SelectType : int
    {
        None = 0,
        Fighter = 1,
        Magic = 2,
        /// <summary>
        /// Values 3 to 8 are the second-tier careers. For example Assasian 3 goes out as 1 and
        /// Prophet 8 goes out as 6.
        /// </summary>
        Assasian = 3,
        Samurai = 4,
        Knight = 5,
        Sage = 6,
        Clergyman = 7,
        Prophet = 8,
    }

    #region Panel...
    /// <summary>
    /// Found under the "background" child. Unlike the per-panel Cancel buttons, it calls Disappear
    /// directly, so m_eSelect and the label text are kept.
    /// </summary>
    UIButton m_Btn_Close = null;
    UIButton m_Btn_Confirm = null;
    UIButton m_Btn_Cancel = null;
    #region Select1...
    /// <summary>
    /// First-tier panel, shown when FormType is Balance. Its icons pick Fighter or Magic, which
    /// only switch the window to a second-tier panel.
    /// </summary>
    GameObject m_Panel_Select1 = null;
    GameObject m_Icon_Player_Balance = null;
    GameObject m_Icon_SelectFighter = null;
    GameObject m_Icon_SelectMagician = null;
    UIButton m_Btn_Select1Confirm = null;
    UIButton m_Btn_Select1Cancel = null;
    #endregion
    #region Select2...
    /// <summary>
    /// Second-tier panel for FormType Fight. Icons 1 to 3 map to Assasian, Samurai and Knight, in
    /// the same left, middle, right order as their previews.
    /// </summary>
    GameObject m_Panel_Select2 = null;
    GameObject m_Icon_Player_Fighter = null;
    GameObject m_Icon_SelectAssasian = null;
    GameObject m_Icon_SelectSamurai = null;
    GameObject m_Icon_SelectKnight = null;
    UIButton m_Btn_Select2Confirm = null;
    UIButton m_Btn_Select2Cancel = null;
    #endregion
    #region Select3...
    /// <summary>
    /// Second-tier panel for FormType Magic. Icons 1 to 3 map to Sage, Clergyman and Prophet, left
    /// to right.
    /// </summary>
    GameObject m_Panel_Select3 = null;
    GameObject m_Icon_Player_Magic = null;
    GameObject m_Icon_SelectSage = null;
    GameObject m_Icon_SelectClergyman = null;
    GameObject m_Icon_SelectProphet = null;
    UIButton m_Btn_Select3Confirm = null;
    UIButton m_Btn_Select3Cancel = null;
    #endregion
    #endregion

    #region Role...
    /// <summary>
    /// UIPanel of the player copy. Its depth, set to 20004 in RefreshFormType, is the base that
    /// each career preview's depth is derived from.
    /// </summary>
    UIPanel m_PlayerModelPanel = null;
    /// <summary>
    /// A single highlight object shared by all three panels. Each choose handler reparents it to
    /// its own panel and moves it onto the clicked icon.
    /// </summary>
    GameObject m_Icon_Select = null;
    /// <summary>
    /// A single description label shared by all panels. It is cleared on creation, on Cancel and on
    /// every RefreshFormType.
    /// </summary>
    UILabel m_Label_Desc = null;
    /// <summary>
    /// Preview of the current player. It is created once and then reparented to whichever panel is
    /// visible.
    /// </summary>
    CRoleAction m_CopyPlayer = null;
    /// <summary>
    /// Career previews, each instantiated the first time its panel is refreshed and then reused. A
    /// null field means that panel has not been shown yet, and SetAllRolePosToPrepare skips it.
    /// </summary>
    CRoleAction m_FighterAction = null;
    CRoleAction m_MagicAction = null;
    CRoleAction m_AssasianAction = null;
    CRoleAction m_SamuraiAction = null;
    CRoleAction m_KnightAction = null;
    CRoleAction m_SageAction = null;
    CRoleAction m_ClergymanAction = null;
    CRoleAction m_ProphetAction = null;
    #region RoleAction...
    /// <summary>
    /// Local positions used when a panel holds two previews (Select_1: Fighter on the left, Magic
    /// on the right).
    /// </summary>
    private readonly Vector3 m_V3_Role2LeftPos = new Vector3(-104, -10, 0);
    private readonly Vector3 m_V3_Role2RightPos = new Vector3(94, -10, 0);
    /// <summary>
    /// Local positions used when a panel holds three previews (Select_2 and Select_3). The middle
    /// slot sits at x = -4, between -130 and 124.
    /// </summary>
    private readonly Vector3 m_V3_Role3LeftPos = new Vector3(-130, -10, 0);
    private readonly Vector3 m_V3_Role3RightPos = new Vector3(124, -10, 0);
    private readonly Vector3 m_V3_Role3MidPos = new Vector3(-4, -10, 0);
    #endregion
    #endregion

    /// <summary>
    /// Starts at Balance, so the first RefreshFormType shows the first-tier panel unless a caller
    /// sets FormType before creation.
    /// </summary>
    E_CareerFormType m_eType = E_CareerFormType.Balance;
    /// <summary>
    /// Setting this only stores the value. The panels change only when RefreshFormType runs next,
    /// which Confirm does right after assigning it.
    /// </summary>
    public E_CareerFormType FormType
    {
        get
        {
            return m_eType;
        }
        set
        {
            m_eType = value;
        }
    }

    public override string MyObjName
    {
        // Object name of this form, returned to the base form code.
        get { return "Form_Job"; }
    }

    /// <summary>
    /// Unity calls Start once before this component's first Update. It sets the base flag
    /// m_bCloseDestroyed to true.
    /// </summary>
    private void Start()
    {
        //防止非正常销毁          
        m_bCloseDestroyed = true;
    }

    /// <summary>
    /// One-time setup. Each lookup is null-checked, so a missing child leaves its field null and
    /// its handler unwired rather than throwing. The method ends by calling RefreshFormType, which
    /// builds the player copy and the first visible panel.
    /// </summary>
    public override void OnCreateDo()
    {
        //抓挂接的脚本。
        if ( null == m_oShow )
        {
            // With no shown object nothing can be found, and RefreshFormType is not reached
            // either, so no previews are built.
            return;
        }

        //获得各个游戏对象。
        //非常重要的分支！！下面的Transform都要基于这个分支进行FindChild
        Transform trans = null;

        #region 抓面板...
        //background
        trans = m_oShow.transform.FindChild( "background" );
        // trans is reused here for the nested Btn_Close lookup. Each section below starts again
        // from m_oShow.transform, so this reuse does not change what they find.
        if ( trans != null )
        {
            //Btn_Close
            trans = trans.FindChild( "Btn_Close" );
            if ( trans != null )
            {
                GameObject obj = trans.gameObject;
                // The close button is wired straight to Disappear and bypasses Cancel.
                m_Btn_Close = obj.GetComponent<UIButton>();
                if ( m_Btn_Close != null )
                {
                    //事件添加。
                    EventDelegate.Add( m_Btn_Close.onClick, Disappear );
                }
            }
        }
        #region 抓2.0面板
        //Select_1
        trans = m_oShow.transform.FindChild( "Select_1" );
        // In each Select panel, an icon gets a click handler that selects its career, Btn_Sliced
        // is the confirm button and Btn_Cancel closes the form.
        if ( trans != null )
        {
            m_Panel_Select1 = trans.gameObject;
            //Icon_Player
            trans = m_Panel_Select1.transform.FindChild( "Icon_Player" );
            if ( trans != null )
            {
                m_Icon_Player_Balance = trans.gameObject;
            }
            //Icon_Select_1
            trans = m_Panel_Select1.transform.FindChild( "Icon_Select_1" );
            if ( trans != null )
            {
                m_Icon_SelectFighter = trans.gameObject;
                // A UIEventTrigger is added at run time so the icon object raises onClick. Because
                // OnCreateDo adds it, each run of OnCreateDo would add another trigger.
                UIEventTrigger trigger = m_Icon_SelectFighter.AddComponent<UIEventTrigger>();
                EventDelegate.Add( trigger.onClick, DoChooseFighter );
            }
            //Icon_Select_2
            trans = m_Panel_Select1.transform.FindChild( "Icon_Select_2" );
            if ( trans != null )
            {
                m_Icon_SelectMagician = trans.gameObject;
                UIEventTrigger trigger = m_Icon_SelectMagician.AddComponent<UIEventTrigger>();
                EventDelegate.Add( trigger.onClick, DoChooseMagic );
            }
            //Btn_Sliced
            trans = m_Panel_Select1.transform.FindChild( "Btn_Sliced" );
            if ( trans != null )
            {
                // All three panels share one Confirm handler. Confirm branches on m_eSelect, not
                // on which panel's button was pressed.
                m_Btn_Select1Confirm = trans.gameObject.GetComponent<UIButton>();
                if ( m_Btn_Select1Confirm != null )
                {
                    //事件添加。
                    EventDelegate.Add( m_Btn_Select1Confirm.onClick, Confirm );
                }
            }
            //Btn_Cancel
            trans = m_Panel_Select1.transform.FindChild( "Btn_Cancel" );
            if ( trans != null )
            {
                // All three cancel buttons share Cancel, which clears the selection and closes the
                // form.
                m_Btn_Select1Cancel = trans.gameObject.GetComponent<UIButton>();
                if ( m_Btn_Select1Cancel != null )
                {
                    //事件添加。
                    EventDelegate.Add( m_Btn_Select1Cancel.onClick, Cancel );
                }
            }
        }
        //Select_2
        trans = m_oShow.transform.FindChild( "Select_2" );
        if ( trans != null )
        {
            // Same wiring as Select_1, with three icons instead of two.
            m_Panel_Select2 = trans.gameObject;
            //Icon_Player
            trans = m_Panel_Select2.transform.FindChild( "Icon_Player" );
            if ( trans != null )
            {
                m_Icon_Player_Fighter = trans.gameObject;
            }
            //Icon_Select_1
            trans = m_Panel_Select2.transform.FindChild( "Icon_Select_1" );
            if ( trans != null )
            {
                m_Icon_SelectAssasian = trans.gameObject;
                UIEventTrigger trigger = m_Icon_SelectAssasian.AddComponent<UIEventTrigger>();
                EventDelegate.Add( trigger.onClick, DoChooseAssasian );
            }
            //Icon_Select_2
            trans = m_Panel_Select2.transform.FindChild( "Icon_Select_2" );
            if ( trans != null )
            {
                m_Icon_SelectSamurai = trans.gameObject;
                UIEventTrigger trigger = m_Icon_SelectSamurai.AddComponent<UIEventTrigger>();
                EventDelegate.Add( trigger.onClick, DoChooseSamurai );
            }
            //Icon_Select_3
            trans = m_Panel_Select2.transform.FindChild( "Icon_Select_3" );
            if ( trans != null )
            {
                m_Icon_SelectKnight = trans.gameObject;
                UIEventTrigger trigger = m_Icon_SelectKnight.AddComponent<UIEventTrigger>();
                EventDelegate.Add( trigger.onClick, DoChooseKnight );
            }
            //Btn_Sliced
            trans = m_Panel_Select2.transform.FindChild( "Btn_Sliced" );
            if ( trans != null )
            {
                m_Btn_Select2Confirm = trans.gameObject.GetComponent<UIButton>();
                if ( m_Btn_Select2Confirm != null )
                {
                    //事件添加。
                    EventDelegate.Add( m_Btn_Select2Confirm.onClick, Confirm );
                }
            }
            //Btn_Cancel
            trans = m_Panel_Select2.transform.FindChild( "Btn_Cancel" );
            if ( trans != null )
            {
                m_Btn_Select2Cancel = trans.gameObject.GetComponent<UIButton>();
                if ( m_Btn_Select2Cancel != null )
                {
                    //事件添加。
                    EventDelegate.Add( m_Btn_Select2Cancel.onClick, Cancel );
                }
            }
        }
        //Select_3
        trans = m_oShow.transform.FindChild( "Select_3" );
        if ( trans != null )
        {
            // Same wiring as Select_2, for the magic line of careers.
            m_Panel_Select3 = trans.gameObject;
            //Icon_Player
            trans = m_Panel_Select3.transform.FindChild( "Icon_Player" );
            if ( trans != null )
            {
                m_Icon_Player_Magic = trans.gameObject;
            }
            //Icon_Select_1
            trans = m_Panel_Select3.transform.FindChild( "Icon_Select_1" );
            if ( trans != null )
            {
                m_Icon_SelectSage = trans.gameObject;
                UIEventTrigger trigger = m_Icon_SelectSage.AddComponent<UIEventTrigger>();
                EventDelegate.Add( trigger.onClick, DoChooseSage );
            }
            //Icon_Select_2
            trans = m_Panel_Select3.transform.FindChild( "Icon_Select_2" );
            if ( trans != null )
            {
                m_Icon_SelectClergyman = trans.gameObject;
                UIEventTrigger trigger = m_Icon_SelectClergyman.AddComponent<UIEventTrigger>();
                EventDelegate.Add( trigger.onClick, DoChooseClergyman );
            }
            //Icon_Select_3
            trans = m_Panel_Select3.transform.FindChild( "Icon_Select_3" );
            if ( trans != null )
            {
                m_Icon_SelectProphet = trans.gameObject;
                UIEventTrigger trigger = m_Icon_SelectProphet.AddComponent<UIEventTrigger>();
                EventDelegate.Add( trigger.onClick, DoChooseProphet );
            }
            //Btn_Sliced
            trans = m_Panel_Select3.transform.FindChild( "Btn_Sliced" );
            if ( trans != null )
            {
                m_Btn_Select3Confirm = trans.gameObject.GetComponent<UIButton>();
                if ( m_Btn_Select3Confirm != null )
                {
                    //事件添加。
                    EventDelegate.Add( m_Btn_Select3Confirm.onClick, Confirm );
                }
            }
            //Btn_Cancel
            trans = m_Panel_Select3.transform.FindChild( "Btn_Cancel" );
            if ( trans != null )
            {
                m_Btn_Select3Cancel = trans.gameObject.GetComponent<UIButton>();
                if ( m_Btn_Select3Cancel != null )
                {
                    //事件添加。
                    EventDelegate.Add( m_Btn_Select3Cancel.onClick, Cancel );
                }
            }
        }
        #endregion
        //Select
        trans = m_oShow.transform.FindChild( "Select" );
        // The outer "Select" child holds the shared highlight, also named "Select", and the
        // description Label. Both are looked up relative to obj, not to m_oShow.
        if ( trans != null )
        {
            GameObject obj = trans.gameObject;
            trans = obj.transform.FindChild( "Select" );
            if ( trans != null )
            {
                m_Icon_Select = trans.gameObject;
                // Hidden until the first icon click makes it visible.
                Game.Utility.g_Func.SetGOActive( m_Icon_Select, false );
            }
            trans = obj.transform.FindChild( "Label" );
            if ( trans != null )
            {
                m_Label_Desc = trans.gameObject.GetComponent<UILabel>();
                if ( m_Label_Desc != null )
                {
                    // Empty until a choose handler writes a description.
                    m_Label_Desc.text = string.Empty;
                }
            }
        }
        #endregion

        //刷新界面
        RefreshFormType();
    }

    #region 响应扩展UI动画...
    public override void OnShowStateChange()
    {
        if ( Visible == false )
        {

        }
    }
    #endregion

    /// <summary>
    /// Handles an error packet for this form. It reads one byte at iPos and passes iPos by ref, so
    /// the packet reader can move the caller's cursor. Only error type 1 shows a message, which
    /// says the inventory is too full to join the career; any other value is read and ignored.
    /// </summary>
    public void RevErrorMsg( string strPacket, ref int iPos )
    {
        byte bErrType = CBaseConnect.PacketReadOne<byte>( strPacket, ref iPos, 0 );
        switch ( bErrType )
        {
            // The short message is shown for 1 second.
            case 1:
                {
                    UIHandle.AC_shortMsgForm.showMsg("物品栏不足无法完成加入职业 ", 1f);
                }
                break;
        }
    }

    private void Update()
    {

    }

    /// <summary>
    /// Resets every preview that exists to the Prepare pose. The choose handlers call it first and
    /// then give only the picked career a different pose, so only one preview at a time shows an
    /// action pose.
    /// </summary>
    private void SetAllRolePosToPrepare()
    {
        if ( m_FighterAction != null )
        {
            m_FighterAction.SetPose( E_Pose.Prepare );
        }
        if ( m_MagicAction != null )
        {
            m_MagicAction.SetPose( E_Pose.Prepare );
        }
        if ( m_AssasianAction != null )
        {
            m_AssasianAction.SetPose( E_Pose.Prepare );
        }
        if ( m_SamuraiAction != null )
        {
            m_SamuraiAction.SetPose( E_Pose.Prepare );
        }
        if ( m_KnightAction != null )
        {
            m_KnightAction.SetPose( E_Pose.Prepare );
        }
        if ( m_SageAction != null )
        {
            m_SageAction.SetPose( E_Pose.Prepare );
        }
        if ( m_ClergymanAction != null )
        {
            m_ClergymanAction.SetPose( E_Pose.Prepare );
        }
        if ( m_ProphetAction != null )
        {
            m_ProphetAction.SetPose( E_Pose.Prepare );
        }
    }

    #region 选择
    /// <summary>
    /// The current pick. None means nothing has been picked, and Confirm then does nothing after
    /// the attribute-point check. Moving to a second-tier panel does not reset it; only Cancel
    /// does.
    /// </summary>
    E_SelectType m_eSelect = E_SelectType.None;
    /// <summary>
    /// First-tier pick. It records Fighter, moves the highlight onto this icon in Select_1, shows
    /// the description and plays the Short pose on the fighter preview.
    /// </summary>
    private void DoChooseFighter()
    {
        m_eSelect = E_SelectType.Fighter;
        if ( m_Icon_Select != null )
        {
            Game.Utility.g_Func.SetGOActive( m_Icon_Select, true );
            // The parent is set before localPosition is copied, because localPosition is relative
            // to the parent. The icon and the highlight are then under the same panel, so the
            // highlight lands on the icon.
            m_Icon_Select.transform.parent = m_Panel_Select1.transform;
            m_Icon_Select.transform.localPosition = m_Icon_SelectFighter.transform.localPosition;
        }
        if ( m_Label_Desc != null )
        {
            // The leading [0000FF] is an NGUI color tag that tints the description text.
            m_Label_Desc.text = "[0000FF]「战士」相信力量就是征服的唯一手段，纵使面对危险与阻挠依然充满自信，不曾有丝毫畏惧。";
        }
        // Reset first, then pose the picked preview. Done the other way round, the reset would
        // overwrite the pose just set.
        SetAllRolePosToPrepare();
        m_FighterAction.SetPose( E_Pose.Short );
    }
    /// <summary>
    /// First-tier pick for the magic line. It plays the Magic pose on the right-hand preview of
    /// Select_1.
    /// </summary>
    private void DoChooseMagic()
    {
        m_eSelect = E_SelectType.Magic;
        if ( m_Icon_Select != null )
        {
            Game.Utility.g_Func.SetGOActive( m_Icon_Select, true );
            m_Icon_Select.transform.parent = m_Panel_Select1.transform;
            m_Icon_Select.transform.localPosition = m_Icon_SelectMagician.transform.localPosition;
        }
        if ( m_Label_Desc != null )
        {
            m_Label_Desc.text = "[0000FF]「法师」善于运用大自然的力量，他们吟唱咒文召唤出强大的魔法，借大自然之力阻挠并摧毁敌人。";
        }
        SetAllRolePosToPrepare();
        m_MagicAction.SetPose( E_Pose.Magic );
    }
    /// <summary>
    /// Second-tier pick on Select_2 (value 3, sent as 1). The text after the blue part is red and
    /// lists the bonuses, one per line, padded with trailing spaces.
    /// </summary>
    private void DoChooseAssasian()
    {
        m_eSelect = E_SelectType.Assasian;
        if ( m_Icon_Select != null )
        {
            Game.Utility.g_Func.SetGOActive( m_Icon_Select, true );
            m_Icon_Select.transform.parent = m_Panel_Select2.transform;
            m_Icon_Select.transform.localPosition = m_Icon_SelectAssasian.transform.localPosition;
        }
        if ( m_Label_Desc != null )
        {
            m_Label_Desc.text = "[0000FF]攻击是最好的防守，对力量执着的战士们经过职业的洗礼后，强化了自身的攻击能力而成为杀手。" +
                 "\n[FF0000]·自身ATK点数(不含装备)加一成               " +
                 "\n·遭反击机率下降                            " +
                 "\n·初阶系列魔法能力微幅提升                  ";
        }
        SetAllRolePosToPrepare();
        m_AssasianAction.SetPose( E_Pose.Short );
    }
    /// <summary>
    /// Second-tier pick on Select_2 (value 4, sent as 2). It poses the middle preview with Short.
    /// </summary>
    private void DoChooseSamurai()
    {
        m_eSelect = E_SelectType.Samurai;
        if ( m_Icon_Select != null )
        {
            Game.Utility.g_Func.SetGOActive( m_Icon_Select, true );
            m_Icon_Select.transform.parent = m_Panel_Select2.transform;
            m_Icon_Select.transform.localPosition = m_Icon_SelectSamurai.transform.localPosition;
        }
        if ( m_Label_Desc != null )
        {    
             m_Label_Desc.text = "[0000FF]装备了全身铁甲的武士，虽然牺牲了敏捷力与攻击速度，但却能有着较高的生命力及战斗持久力。" +
                 "\n[FF0000]·自身DEF点数(不含装备)加一成              " +
                 "\n ·防御力微幅提升                            ";
        }
        SetAllRolePosToPrepare();
        m_SamuraiAction.SetPose( E_Pose.Short );
    }
    /// <summary>
    /// Second-tier pick on Select_2 (value 5, sent as 3). It poses the right-hand preview with
    /// Long, unlike the other two Fight careers, which use Short.
    /// </summary>
    private void DoChooseKnight()
    {
        m_eSelect = E_SelectType.Knight;
        if ( m_Icon_Select != null )
        {
            Game.Utility.g_Func.SetGOActive( m_Icon_Select, true );
            m_Icon_Select.transform.parent = m_Panel_Select2.transform;
            m_Icon_Select.transform.localPosition = m_Icon_SelectKnight.transform.localPosition;
        }
        if ( m_Label_Desc != null )
        {
            m_Label_Desc.text = "[0000FF]强大的移动速度与机动力是骑士的特性，因此不需马鞍也能够驯服各种座骑。" +
                 "\n[FF0000]·自身SPD点数(不含装备及马鞍)加一成         " +
                 "\n·骑乘兽宠时不需马鞍即可微幅提升敏捷        ";
        }
        SetAllRolePosToPrepare();
        m_KnightAction.SetPose( E_Pose.Long );
    }
    /// <summary>
    /// Second-tier pick on Select_3 (value 6, sent as 4). It poses the left-hand preview with
    /// Magic.
    /// </summary>
    private void DoChooseSage()
    {
        m_eSelect = E_SelectType.Sage;
        if ( m_Icon_Select != null )
        {
            Game.Utility.g_Func.SetGOActive( m_Icon_Select, true );
            m_Icon_Select.transform.parent = m_Panel_Select3.transform;
            m_Icon_Select.transform.localPosition = m_Icon_SelectSage.transform.localPosition;
        }
        if ( m_Label_Desc != null )
        {
            m_Label_Desc.text = "[0000FF]智者强化了他们的魔法攻击能力，同时拥有过人的谋略及沉着的应对，善于破解敌人的法术及策略。" +
                 "\n[FF0000]·自身MATK点数(不含装备)加一成              " +
                 "\n·封印技能命中率微幅提升                    ";
        }
        SetAllRolePosToPrepare();
        m_SageAction.SetPose( E_Pose.Magic );
    }
    /// <summary>
    /// Second-tier pick on Select_3 (value 7, sent as 5). It poses the middle preview with Magic.
    /// </summary>
    private void DoChooseClergyman()
    {
        m_eSelect = E_SelectType.Clergyman;
        if ( m_Icon_Select != null )
        {
            Game.Utility.g_Func.SetGOActive( m_Icon_Select, true );
            m_Icon_Select.transform.parent = m_Panel_Select3.transform;
            m_Icon_Select.transform.localPosition = m_Icon_SelectClergyman.transform.localPosition;
        }
        if ( m_Label_Desc != null )
        {
            m_Label_Desc.text = "[0000FF]牧师具有隔绝自己被各种能量侵扰的能力，能将智慧转变为具有抗性的能量，提升防御力与持续力。" +
                 "\n[FF0000]·自身MDEF点数(不含装备)加一成              " +
                 "\n·强化MDEF抗封印特性                        " +
                 "\n·强化MDEF对魔法及物理攻击的防御效果        ";
        }
        SetAllRolePosToPrepare();
        m_ClergymanAction.SetPose( E_Pose.Magic );
    }
    /// <summary>
    /// Second-tier pick on Select_3 (value 8, sent as 6). It poses the right-hand preview with
    /// Magic.
    /// </summary>
    private void DoChooseProphet()
    {
        m_eSelect = E_SelectType.Prophet;
        if ( m_Icon_Select != null )
        {
            Game.Utility.g_Func.SetGOActive( m_Icon_Select, true );
            m_Icon_Select.transform.parent = m_Panel_Select3.transform;
            m_Icon_Select.transform.localPosition = m_Icon_SelectProphet.transform.localPosition;
        }
        if ( m_Label_Desc != null )
        {
            m_Label_Desc.text = "[0000FF]能预先洞察丶制敌机先是先知的特性。在敌人尚未行动之前，早就已经发动咒文攻势打倒敌人。" +
                 "\n[FF0000]·自身SPD点数(不含装备及马鞍)加一成         " +
                 "\n·魔法攻击和封印技失败率微幅下降            ";
        }
        SetAllRolePosToPrepare();
        m_ProphetAction.SetPose( E_Pose.Magic );
    }

    /// <summary>
    /// Commits the current pick. First-tier picks only change FormType and redraw the window
    /// locally. Second-tier picks send a message to the server and close the form.
    /// </summary>
    private void Confirm()
    {
        //确认
        if ( InGamePlayer.AttrPot > 0 )
        {
            // Any unspent attribute point blocks every branch, including the first-tier switch,
            // and the message stays up for 2 seconds. FormType and m_eSelect are left unchanged.
            UIHandle.AC_shortMsgForm.showMsg( "能力点数需分配完毕才可加入职业", 2f );
            return;
        }
        // The branch is chosen by m_eSelect alone. For example, after Fighter opens Select_2,
        // pressing confirm again without picking a new icon repeats the Fighter branch and
        // refreshes the same panel.
        switch ( m_eSelect )
        {
            case E_SelectType.Fighter:
                // RefreshFormType hides Select_1, shows Select_2, clears the label and builds the
                // three Fight previews on first use.
                FormType = E_CareerFormType.Fight;
                RefreshFormType();
                break;
            case E_SelectType.Magic:
                FormType = E_CareerFormType.Magic;
                RefreshFormType();
                break;
            // Nothing has been picked, so confirming does nothing.
            case E_SelectType.None:
                break;
            case E_SelectType.Assasian:
            case E_SelectType.Samurai:
            case E_SelectType.Knight:
            case E_SelectType.Sage:
            case E_SelectType.Clergyman:
            case E_SelectType.Prophet:
                {
                    // The career byte is m_eSelect minus 2. For example Knight 5 becomes 3 and
                    // Clergyman 7 becomes 5, so the bytes run from 1 to 6 in enum order. The byte
                    // goes through CBaseConnect.ByteToChar before it is passed to SedMessage.
                    GameManager.FConnect.SedMessage( (byte)79, (byte)1, CBaseConnect.ByteToChar( (byte)( (int)m_eSelect - 2 ) ) );
                    // After sending, Cancel resets the pick and label and closes the form.
                    // FormType is not reset, so the form keeps its current tier.
                    Cancel();
                }
                break;
        }
    }
    /// <summary>
    /// Shared close path for the cancel buttons and for a sent second-tier choice. It resets the
    /// pick to None, clears the label and calls the base Disappear.
    /// </summary>
    private void Cancel()
    {
        m_eSelect = E_SelectType.None;
        m_Label_Desc.text = string.Empty;
        Disappear();
    }
    #endregion
    /// <summary>
    /// Shows the panel that matches FormType and makes sure the player copy and that panel's career
    /// previews exist. Previews are created lazily and kept, so moving between tiers only adds what
    /// is missing. All previews use the same setup: sex and palette are taken from the player, or
    /// from the player's old values when BodyOffId is above zero.
    /// </summary>
    private void RefreshFormType()
    {
        GameObject obj = null;
        // The player copy is built only once. Later calls only reparent and reposition it, at the
        // end of this method.
        if (m_CopyPlayer == null)
        {
            obj = GameObject.Instantiate(Resources.Load("Prefabs/Role")) as GameObject;
            if (obj != null)
            {
                m_CopyPlayer = obj.GetComponent<CRoleAction>();
                // The clone's SprTweenPos is removed before the clone is placed in the UI. The
                // career previews below do the same.
                Game.Utility.g_Func.DestroyAndGC(m_CopyPlayer.SprTweenPos, false, false, false);

                byte bSex = InGamePlayer.Sex;
                rPallet pallet = InGamePlayer.PlayerPallet;
                // When BodyOffId is above zero, OldSex and OldPallet are used instead of the
                // current Sex and PlayerPallet, both for hair and equipment and for the colour
                // change.
                if (InGamePlayer.BodyOffId > 0)
                {
                    bSex = InGamePlayer.OldSex;
                    pallet = InGamePlayer.OldPallet;
                }
                m_CopyPlayer.SetEmotionActive(false);
                m_CopyPlayer.SetSex(bSex);
                m_CopyPlayer.SetHair(bSex, InGamePlayer.HeadStyle);
                m_CopyPlayer.SetIniOpenBox(false);
                ushort usEquipID = 0;
                // Equipment slots 1 to 6 are each resolved through GetEquipShowID and applied to
                // the copy, so it wears the player's displayed gear. The career previews use
                // SetCareerEquip instead.
                for (int i = 1; i <= 6; ++i)
                {
                    usEquipID = Game.Utility.gGameRuleFunc.GetEquipShowID(InGamePlayer, i);
                    m_CopyPlayer.SetEquip(bSex, usEquipID);
                }
                m_CopyPlayer.SetPose(E_Pose.Prepare);
                // Every preview in this form gets the same Direction value.
                m_CopyPlayer.Direction = (byte)3;
                m_CopyPlayer.SetMaterialChangeColor(pallet);
                m_CopyPlayer.bUpdateDepth = false;
                UIPanel panel = obj.GetComponent<UIPanel>();
                if (panel != null)
                {
                    // Career preview panels are set to this depth plus one (20005). In NGUI a
                    // higher panel depth draws on top, so the previews draw over the player copy.
                    // If this panel is missing, m_PlayerModelPanel stays null and the previews
                    // keep their own depth.
                    panel.depth = 20004;
                    m_PlayerModelPanel = panel;
                }
            }
        }
        // The old description is cleared so text from the previous tier does not stay under a new
        // panel.
        m_Label_Desc.text = string.Empty;
        // At most one panel is active. If FormType is anything other than Balance, Fight or Magic,
        // all three are hidden, the switch takes its default branch, and only the copy's scale and
        // position are updated.
        Game.Utility.g_Func.SetGOActive(m_Panel_Select1, FormType == E_CareerFormType.Balance);
        Game.Utility.g_Func.SetGOActive(m_Panel_Select2, FormType == E_CareerFormType.Fight);
        Game.Utility.g_Func.SetGOActive(m_Panel_Select3, FormType == E_CareerFormType.Magic);
        switch (FormType)
        {
            case E_CareerFormType.Balance:
                {
                    // The copy moves under the visible panel so it shows together with that
                    // panel's previews.
                    m_CopyPlayer.transform.parent = m_Panel_Select1.transform;
                    // Created only on the first Balance refresh. It sits in the left two-slot
                    // position and is dressed with SetCareerEquip using E_CareerType.Asn.
                    if (m_FighterAction == null)
                    {
                        obj = GameObject.Instantiate(Resources.Load("Prefabs/Role")) as GameObject;
                        if (obj != null)
                        {
                            m_FighterAction = obj.GetComponent<CRoleAction>();
                            Game.Utility.g_Func.DestroyAndGC(m_FighterAction.SprTweenPos, false, false, false);
                            m_FighterAction.transform.parent = m_Panel_Select1.transform;
                            m_FighterAction.transform.localScale = Vector3.one;
                            m_FighterAction.transform.localPosition = m_V3_Role2LeftPos;

                            byte bSex = InGamePlayer.Sex;
                            rPallet pallet = InGamePlayer.PlayerPallet;
                            if (InGamePlayer.BodyOffId > 0)
                            {
                                bSex = InGamePlayer.OldSex;
                                pallet = InGamePlayer.OldPallet;
                            }
                            m_FighterAction.SetEmotionActive(false);
                            m_FighterAction.SetSex(bSex);
                            m_FighterAction.SetHair(bSex, InGamePlayer.HeadStyle);
                            m_FighterAction.SetIniOpenBox(false);
                            Game.Utility.gGameRuleFunc.SetCareerEquip(bSex, m_FighterAction, E_CareerType.Asn);

                            m_FighterAction.SetPose(E_Pose.Prepare);
                            m_FighterAction.Direction = (byte)3;
                            m_FighterAction.SetMaterialChangeColor(pallet);
                            m_FighterAction.bUpdateDepth = false;
                            UIPanel panel = obj.GetComponent<UIPanel>();
                            // The depth is raised only when both this clone's UIPanel and the
                            // player copy's panel exist.
                            if (panel != null && m_PlayerModelPanel != null)
                            {
                                panel.depth = m_PlayerModelPanel.depth + 1;
                            }
                        }
                    }
                    // Created only on the first Balance refresh. It sits in the right two-slot
                    // position and is dressed with SetCareerEquip using E_CareerType.Sage.
                    if (m_MagicAction == null)
                    {
                        obj = GameObject.Instantiate(Resources.Load("Prefabs/Role")) as GameObject;
                        if (obj != null)
                        {
                            m_MagicAction = obj.GetComponent<CRoleAction>();
                            Game.Utility.g_Func.DestroyAndGC(m_MagicAction.SprTweenPos, false, false, false);
                            m_MagicAction.transform.parent = m_Panel_Select1.transform;
                            m_MagicAction.transform.localScale = Vector3.one;
                            m_MagicAction.transform.localPosition = m_V3_Role2RightPos;

                            byte bSex = InGamePlayer.Sex;
                            rPallet pallet = InGamePlayer.PlayerPallet;
                            if (InGamePlayer.BodyOffId > 0)
                            {
                                bSex = InGamePlayer.OldSex;
                                pallet = InGamePlayer.OldPallet;
                            }
                            m_MagicAction.SetEmotionActive(false);
                            m_MagicAction.SetSex(bSex);
                            m_MagicAction.SetHair(bSex, InGamePlayer.HeadStyle);
                            m_MagicAction.SetIniOpenBox(false);
                            Game.Utility.gGameRuleFunc.SetCareerEquip(bSex, m_MagicAction, E_CareerType.Sage);

                            m_MagicAction.SetPose(E_Pose.Prepare);
                            m_MagicAction.Direction = (byte)3;
                            m_MagicAction.SetMaterialChangeColor(pallet);
                            m_MagicAction.bUpdateDepth = false;
                            UIPanel panel = obj.GetComponent<UIPanel>();
                            if (panel != null && m_PlayerModelPanel != null)
                            {
                                panel.depth = m_PlayerModelPanel.depth + 1;
                            }
                        }
                    }
                }
                break;
            case E_CareerFormType.Fight:
                {
                    // Fight tier: Assasian on the left, Samurai in the middle and Knight on the
                    // right, each dressed with its own career equipment.
                    m_CopyPlayer.transform.parent = m_Panel_Select2.transform;
                    if (m_AssasianAction == null)
                    {
                        obj = GameObject.Instantiate(Resources.Load("Prefabs/Role")) as GameObject;
                        if (obj != null)
                        {
                            m_AssasianAction = obj.GetComponent<CRoleAction>();
                            Game.Utility.g_Func.DestroyAndGC(m_AssasianAction.SprTweenPos, false, false, false);
                            m_AssasianAction.transform.parent = m_Panel_Select2.transform;
                            m_AssasianAction.transform.localScale = Vector3.one;
                            m_AssasianAction.transform.localPosition = m_V3_Role3LeftPos;

                            byte bSex = InGamePlayer.Sex;
                            rPallet pallet = InGamePlayer.PlayerPallet;
                            if (InGamePlayer.BodyOffId > 0)
                            {
                                bSex = InGamePlayer.OldSex;
                                pallet = InGamePlayer.OldPallet;
                            }
                            m_AssasianAction.SetEmotionActive(false);
                            m_AssasianAction.SetSex(bSex);
                            m_AssasianAction.SetHair(bSex, InGamePlayer.HeadStyle);
                            m_AssasianAction.SetIniOpenBox(false);
                            Game.Utility.gGameRuleFunc.SetCareerEquip(bSex, m_AssasianAction, E_CareerType.Asn);

                            m_AssasianAction.SetPose(E_Pose.Prepare);
                            m_AssasianAction.Direction = (byte)3;
                            m_AssasianAction.SetMaterialChangeColor(pallet);
                            m_AssasianAction.bUpdateDepth = false;
                            UIPanel panel = obj.GetComponent<UIPanel>();
                            if (panel != null && m_PlayerModelPanel != null)
                            {
                                panel.depth = m_PlayerModelPanel.depth + 1;
                            }
                        }
                    }
                    if (m_SamuraiAction == null)
                    {
                        obj = GameObject.Instantiate(Resources.Load("Prefabs/Role")) as GameObject;
                        if (obj != null)
                        {
                            m_SamuraiAction = obj.GetComponent<CRoleAction>();
                            Game.Utility.g_Func.DestroyAndGC(m_SamuraiAction.SprTweenPos, false, false, false);
                            m_SamuraiAction.transform.parent = m_Panel_Select2.transform;
                            m_SamuraiAction.transform.localScale = Vector3.one;
                            // Middle slot of the three-slot layout, under the second icon.
                            m_SamuraiAction.transform.localPosition = m_V3_Role3MidPos;

                            byte bSex = InGamePlayer.Sex;
                            rPallet pallet = InGamePlayer.PlayerPallet;
                            if (InGamePlayer.BodyOffId > 0)
                            {
                                bSex = InGamePlayer.OldSex;
                                pallet = InGamePlayer.OldPallet;
                            }
                            m_SamuraiAction.SetEmotionActive(false);
                            m_SamuraiAction.SetSex(bSex);
                            m_SamuraiAction.SetHair(bSex, InGamePlayer.HeadStyle);
                            m_SamuraiAction.SetIniOpenBox(false);
                            Game.Utility.gGameRuleFunc.SetCareerEquip(bSex, m_SamuraiAction, E_CareerType.Samurai);

                            m_SamuraiAction.SetPose(E_Pose.Prepare);
                            m_SamuraiAction.Direction = (byte)3;
                            m_SamuraiAction.SetMaterialChangeColor(pallet);
                            m_SamuraiAction.bUpdateDepth = false;
                            UIPanel panel = obj.GetComponent<UIPanel>();
                            if (panel != null && m_PlayerModelPanel != null)
                            {
                                panel.depth = m_PlayerModelPanel.depth + 1;
                            }
                        }
                    }
                    if (m_KnightAction == null)
                    {
                        obj = GameObject.Instantiate(Resources.Load("Prefabs/Role")) as GameObject;
                        if (obj != null)
                        {
                            m_KnightAction = obj.GetComponent<CRoleAction>();
                            Game.Utility.g_Func.DestroyAndGC(m_KnightAction.SprTweenPos, false, false, false);
                            m_KnightAction.transform.parent = m_Panel_Select2.transform;
                            m_KnightAction.transform.localScale = Vector3.one;
                            m_KnightAction.transform.localPosition = m_V3_Role3RightPos;

                            byte bSex = InGamePlayer.Sex;
                            rPallet pallet = InGamePlayer.PlayerPallet;
                            if (InGamePlayer.BodyOffId > 0)
                            {
                                bSex = InGamePlayer.OldSex;
                                pallet = InGamePlayer.OldPallet;
                            }
                            m_KnightAction.SetEmotionActive(false);
                            m_KnightAction.SetSex(bSex);
                            m_KnightAction.SetHair(bSex, InGamePlayer.HeadStyle);
                            m_KnightAction.SetIniOpenBox(false);
                            Game.Utility.gGameRuleFunc.SetCareerEquip(bSex, m_KnightAction, E_CareerType.Knight);

                            m_KnightAction.SetPose(E_Pose.Prepare);
                            m_KnightAction.Direction = (byte)3;
                            m_KnightAction.SetMaterialChangeColor(pallet);
                            m_KnightAction.bUpdateDepth = false;
                            UIPanel panel = obj.GetComponent<UIPanel>();
                            if (panel != null && m_PlayerModelPanel != null)
                            {
                                panel.depth = m_PlayerModelPanel.depth + 1;
                            }
                        }
                    }
                }
                break;
            case E_CareerFormType.Magic:
                {
                    // Magic tier: Sage on the left, Clergyman in the middle and Prophet on the
                    // right, each dressed with its own career equipment.
                    m_CopyPlayer.transform.parent = m_Panel_Select3.transform;
                    if (m_SageAction == null)
                    {
                        obj = GameObject.Instantiate(Resources.Load("Prefabs/Role")) as GameObject;
                        if (obj != null)
                        {
                            m_SageAction = obj.GetComponent<CRoleAction>();
                            Game.Utility.g_Func.DestroyAndGC(m_SageAction.SprTweenPos, false, false, false);
                            m_SageAction.transform.parent = m_Panel_Select3.transform;
                            m_SageAction.transform.localScale = Vector3.one;
                            m_SageAction.transform.localPosition = m_V3_Role3LeftPos;

                            byte bSex = InGamePlayer.Sex;
                            rPallet pallet = InGamePlayer.PlayerPallet;
                            if (InGamePlayer.BodyOffId > 0)
                            {
                                bSex = InGamePlayer.OldSex;
                                pallet = InGamePlayer.OldPallet;
                            }
                            m_SageAction.SetEmotionActive(false);
                            m_SageAction.SetSex(bSex);
                            m_SageAction.SetHair(bSex, InGamePlayer.HeadStyle);
                            m_SageAction.SetIniOpenBox(false);
                            Game.Utility.gGameRuleFunc.SetCareerEquip(bSex, m_SageAction, E_CareerType.Sage);

                            m_SageAction.SetPose(E_Pose.Prepare);
                            m_SageAction.Direction = (byte)3;
                            m_SageAction.SetMaterialChangeColor(pallet);
                            m_SageAction.bUpdateDepth = false;
                            UIPanel panel = obj.GetComponent<UIPanel>();
                            if (panel != null && m_PlayerModelPanel != null)
                            {
                                panel.depth = m_PlayerModelPanel.depth + 1;
                            }
                        }
                    }
                    if (m_ClergymanAction == null)
                    {
                        obj = GameObject.Instantiate(Resources.Load("Prefabs/Role")) as GameObject;
                        if (obj != null)
                        {
                            m_ClergymanAction = obj.GetComponent<CRoleAction>();
                            Game.Utility.g_Func.DestroyAndGC(m_ClergymanAction.SprTweenPos, false, false, false);
                            m_ClergymanAction.transform.parent = m_Panel_Select3.transform;
                            m_ClergymanAction.transform.localScale = Vector3.one;
                            m_ClergymanAction.transform.localPosition = m_V3_Role3MidPos;

                            byte bSex = InGamePlayer.Sex;
                            rPallet pallet = InGamePlayer.PlayerPallet;
                            if (InGamePlayer.BodyOffId > 0)
                            {
                                bSex = InGamePlayer.OldSex;
                                pallet = InGamePlayer.OldPallet;
                            }
                            m_ClergymanAction.SetEmotionActive(false);
                            m_ClergymanAction.SetSex(bSex);
                            m_ClergymanAction.SetHair(bSex, InGamePlayer.HeadStyle);
                            m_ClergymanAction.SetIniOpenBox(false);
                            Game.Utility.gGameRuleFunc.SetCareerEquip(bSex, m_ClergymanAction, E_CareerType.Clergyman);

                            m_ClergymanAction.SetPose(E_Pose.Prepare);
                            m_ClergymanAction.Direction = (byte)3;
                            m_ClergymanAction.SetMaterialChangeColor(pallet);
                            m_ClergymanAction.bUpdateDepth = false;
                            UIPanel panel = obj.GetComponent<UIPanel>();
                            if (panel != null && m_PlayerModelPanel != null)
                            {
                                panel.depth = m_PlayerModelPanel.depth + 1;
                            }
                        }
                    }
                    if (m_ProphetAction == null)
                    {
                        obj = GameObject.Instantiate(Resources.Load("Prefabs/Role")) as GameObject;
                        if (obj != null)
                        {
                            m_ProphetAction = obj.GetComponent<CRoleAction>();
                            Game.Utility.g_Func.DestroyAndGC(m_ProphetAction.SprTweenPos, false, false, false);
                            m_ProphetAction.transform.parent = m_Panel_Select3.transform;
                            m_ProphetAction.transform.localScale = Vector3.one;
                            m_ProphetAction.transform.localPosition = m_V3_Role3RightPos;

                            byte bSex = InGamePlayer.Sex;
                            rPallet pallet = InGamePlayer.PlayerPallet;
                            if (InGamePlayer.BodyOffId > 0)
                            {
                                bSex = InGamePlayer.OldSex;
                                pallet = InGamePlayer.OldPallet;
                            }
                            m_ProphetAction.SetEmotionActive(false);
                            m_ProphetAction.SetSex(bSex);
                            m_ProphetAction.SetHair(bSex, InGamePlayer.HeadStyle);
                            m_ProphetAction.SetIniOpenBox(false);
                            Game.Utility.gGameRuleFunc.SetCareerEquip(bSex, m_ProphetAction, E_CareerType.Prophet);

                            m_ProphetAction.SetPose(E_Pose.Prepare);
                            m_ProphetAction.Direction = (byte)3;
                            m_ProphetAction.SetMaterialChangeColor(pallet);
                            m_ProphetAction.bUpdateDepth = false;
                            UIPanel panel = obj.GetComponent<UIPanel>();
                            if (panel != null && m_PlayerModelPanel != null)
                            {
                                panel.depth = m_PlayerModelPanel.depth + 1;
                            }
                        }
                    }
                }
                break;
            default:
                break;
        }
        // The scale and position are applied after reparenting, so they are local to the newly
        // visible panel. This places the copy at y = 120, above the career previews at y = -10.
        m_CopyPlayer.transform.localScale = Vector3.one;
        m_CopyPlayer.transform.localPosition = new Vector3(0, 120, 0);
    }
}
