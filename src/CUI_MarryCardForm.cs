/*
 * Builds and shows a marriage card with two portraits and names: the player's and their spouse's.
 * GetMsg parses the spouse packet into a new CBasePlayer, stores a scene string and pushes the
 * spouse to the friend list. SetMarryHum then pairs a found player with that parsed spouse and
 * calls TriggerAppear. When the form turns visible, DoUpdate fills the controls that LinkAllObjs
 * looked up at creation. GetMsg must run before SetMarryHum, because the spouse shown is whatever
 * GetMsg built last.
 */
using System;

using UnityEngine;
using Game;
using Game.Connect;


public class CUI_MarryCardForm : CBaseForm
{
    private GameObject gObj_Player01;           // 第一个 npc 的 gameobject
    private GameObject gObj_Player02;           // 第二个 npc 的 gameobject

    private UISprite uiSp_Player01;                     // 第一个 npc 的 头像
    private UISprite uiSp_Player02;                     // 第二个 npc 的 头像
    private UILabel uiLb_Name1;                         // 第一个 npc 的 名字
    private UILabel uiLb_Name2;                         // 第二个 npc 的 名字

    private UIButton btn_Close;                         // 关闭 按钮

    /// <summary>
    /// Only SetMarryHum sets cMarryHum and cHeadHum, and DoUpdate reads both without null checks,
    /// so SetMarryHum must have succeeded before the form is shown.
    /// </summary>
    private Game.Type.Role.CBasePlayer cMarryHum;       // 配偶 信息
    private Game.Type.Role.CBasePlayer cHeadHum;        // 被打开 结婚证的主角 的 信息
    /// <summary>
    /// Public so other UI can read the spouse parsed last; each GetMsg call replaces it with a new
    /// object.
    /// </summary>
    public Game.Type.Role.CBasePlayer cMarryInfoForFriendUI;              // 接受 CMD_SC_CARD_PERSION 时 创建的 对象      20150313

    /// <summary>
    /// Slot 0 holds the atlas returned for the head player's portrait and slot 1 the spouse's; a
    /// slot is written only when that portrait's atlas changes.
    /// </summary>
    private UIAtlas[] m_CloneAtlas = new UIAtlas[2];    // 2个克隆的 atlas

    /// <summary>
    /// Read from the packet in GetMsg and turned into a scene name for strSceneStr.
    /// </summary>
    private ushort wSceneNum = 0;                       // 主角 所在的 场景 ID

    private string strSceneStr = string.Empty;          // 主角 信息 界面 上 显示的 字符串

    /// <summary>
    /// Keeps its initial value of 3 until SetLineType reads a status byte from a packet.
    /// </summary>
    private byte byLineType = 3;                        // 对方 的 在线状态 类型

    /// <summary>
    /// 得到 在线状态 类型
    /// </summary>
    public byte LineType { get { return byLineType; } }

    /// <summary>
    /// 得到 该form 的 名称
    /// </summary>
    public override string MyObjName { get { return "Form_MarryCard"; } }

    /// <summary>
    /// 关联 界面 上的 控件
    /// </summary>
    public override void OnCreateDo()
    {
        LinkAllObjs();
    }

    /// <summary>
    /// 点击 显示/关闭 该界面
    /// </summary>
    public override void OnShowStateChange()
    {
        // FShowObj is the root that LinkAllObjs searches; without it there are no controls to
        // refresh.
        if (FShowObj == null)
        {
            return;
        }

        // The card refreshes only when it becomes visible; hiding it leaves the controls as they
        // are.
        if (Visible)
        {
            DoUpdate();
        }
    }

    /// <summary>
    /// 关闭 该界面
    /// </summary>
    public override void Disappear()
    {
        base.Disappear();
    }

    private void Start()
    {

    }

    private void Update()
    {

    }

    /// <summary>
    /// 给每个 obj 赋上 控制脚本 或 设置 初始值
    /// </summary>
    private void LinkAllObjs()
    {
        if (FShowObj == null)
        {
            return;
        }

        GameObject child;
        // Each control is found by child name; if a child is missing, its field stays null.
        child = Game.Utility.g_Func.FindObjChild(FShowObj, "Btn_Close");
        if (child != null)
        {
            btn_Close = child.transform.GetComponent<UIButton>();
            // NGUI's EventDelegate binds by method name, so DoClose must keep this exact name or
            // the button does nothing.
            btn_Close.onClick.Add(new EventDelegate(this, "DoClose"));
        }

        child = Game.Utility.g_Func.FindObjChild(FShowObj, "Icon_Playerphoto");
        if (child != null)
        {
            uiSp_Player01 = child.transform.GetComponent<UISprite>();
        }

        child = Game.Utility.g_Func.FindObjChild(FShowObj, "Label_PlayerName");
        if (child != null)
        {
            uiLb_Name1 = child.transform.GetComponent<UILabel>();
        }

        child = Game.Utility.g_Func.FindObjChild(FShowObj, "Icon_Playerphoto2");
        if (child != null)
        {
            uiSp_Player02 = child.transform.GetComponent<UISprite>();
        }

        child = Game.Utility.g_Func.FindObjChild(FShowObj, "Label_PlayerName2");
        if (child != null)
        {
            uiLb_Name2 = child.transform.GetComponent<UILabel>();
        }
    }

    private void DoClose()
    {
        // 关闭 窗口
        Disappear();
    }

    /// <summary>
    /// 将 信息显示在 结婚证界面 上
    /// </summary>
    public void DoUpdate()
    {
        // Both portraits are required, while the two name labels are each skipped individually
        // when missing.
        if (uiSp_Player01 == null)
        {
            return;
        }

        if (uiSp_Player02 == null)
        {
            return;
        }

        // 更新 主角 头像 贴图
        UIAtlas newAtlas = CRoleAction.GetHeadPic(cHeadHum.Sex, cHeadHum.HeadStyle);
        // The head picture is cropped again only when the atlas differs, so reopening the card for
        // the same look reuses the existing portrait.
        if (uiSp_Player01.atlas != newAtlas)
        {
            uiSp_Player01.atlas = newAtlas;

            uiSp_Player01.spriteName = "01-1";

            // 根据 角色的 穿在身上的 衣服 截取角色 头像 的 头饰
            Game.Type.Role.rPallet sPallet;
            // A positive BodyOffId selects OldPallet over PlayerPallet; SetMarryHum resets
            // BodyOffId to 0, so on that path PlayerPallet is used.
            if ( cHeadHum.BodyOffId > 0 )
            {
                sPallet = cHeadHum.OldPallet;
            }
            else
            {
                sPallet = cHeadHum.PlayerPallet;
            }
            m_CloneAtlas[0] = Game.Utility.gGameRuleFunc.SetShowInfoHeadPic(uiSp_Player01, sPallet, true);
        }

        if (uiLb_Name1 != null)
        {
            uiLb_Name1.text = cHeadHum.Name;
        }

        // 更新 对方 头像 贴图
        newAtlas = CRoleAction.GetHeadPic(cMarryHum.Sex, cMarryHum.HeadStyle);
        if (uiSp_Player02.atlas != newAtlas)
        {
            uiSp_Player02.atlas = newAtlas;

            uiSp_Player02.spriteName = "01-1";

            // 根据 角色的 穿在身上的 衣服 截取角色 头像 的 头饰
            Game.Type.Role.rPallet sPallet;
            if (cMarryHum.BodyOffId > 0)
            {
                sPallet = cMarryHum.OldPallet;
            }
            else
            {
                sPallet = cMarryHum.PlayerPallet;
            }
            m_CloneAtlas[1] = Game.Utility.gGameRuleFunc.SetShowInfoHeadPic(uiSp_Player02, sPallet, true);
        }

        if (uiLb_Name2 != null)
        {
            uiLb_Name2.text = cMarryHum.Name;
        }
    }

    /// <summary>
    /// 服务器 发回来的 配偶 信息
    /// </summary>
    /// <param name="strPacket"></param>
    /// <param name="iPos"></param>
    public void GetMsg(string strPacket, ref int iPos)
    {
        cMarryInfoForFriendUI = null;
        // Each call creates a new ScriptableObject; any reference still held to the previous one
        // keeps the old data.
        cMarryInfoForFriendUI = ScriptableObject.CreateInstance<Game.Type.Role.CBasePlayer>();

        // Fields are read in a fixed order that matches the packet layout, and each PacketReadOne
        // call advances iPos, so reordering any read shifts everything after it.
        cMarryInfoForFriendUI.ID = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos);
        // The player's MarryId is also updated here, and SetLineType later compares against it.
        WL.InGamePlayer.MarryId = cMarryInfoForFriendUI.ID;
        cMarryInfoForFriendUI.Sex = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
        cMarryInfoForFriendUI.Face = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
        cMarryInfoForFriendUI.HeadStyle = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
        cMarryInfoForFriendUI.BodyStyle = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
        cMarryInfoForFriendUI.Element = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);

        // The spouse is marked as Player only when its ID equals the local player's ID; otherwise
        // it is marked as Players.
        if (cMarryInfoForFriendUI.ID == WL.InGamePlayer.ID)
        {
            cMarryInfoForFriendUI.Hum_Kind = Game.Type.Role.E_HumKind.Player;
        }
        else
        {
            cMarryInfoForFriendUI.Hum_Kind = Game.Type.Role.E_HumKind.Players;
        }

        // Reads one ushort equipment ID per slot, from the Weapon index through index 6 inclusive.
        for (int i = (int)Game.Type.Role.E_EquipType.Weapon; i <= 6; i++)
        {
            cMarryInfoForFriendUI.Equip[i].ID = CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos);
        }

        // Two packed ints are split into PlayerPallet by SeparatePatt, starting at the Weapon
        // index and at index 5.
        int iPart = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos);
        int iDcex = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos);

        Game.Logic.CHumManage.SeparatePatt(ref cMarryInfoForFriendUI.PlayerPallet, iPart, (int)Game.Type.Role.E_EquipType.Weapon, byte.MaxValue);
        Game.Logic.CHumManage.SeparatePatt(ref cMarryInfoForFriendUI.PlayerPallet, iDcex, 5, byte.MaxValue);

        byte byType = 0;
        // For each slot, the item's four colour numbers are picked with Sex - 1, so Sex 1 uses
        // element 0 and Sex 2 uses element 1; an item ID of 0 or a Sex of 0 skips the slot, which
        // also avoids index -1.
        for (int i = (int)Game.Type.Role.E_EquipType.Weapon; i <= 6; i++)
        {
            byType = Game.Data.DataMgrs.ItemData.GetFitType(cMarryInfoForFriendUI.Equip[i].ID);
            Game.Data.COneItemData rItem = Game.Data.DataMgrs.ItemData.GetOneItem(cMarryInfoForFriendUI.Equip[i].ID);
            if (rItem.ID != 0 && cMarryInfoForFriendUI.Sex > 0)
            {
                Game.Logic.CHumManage.SeparatePatt(ref cMarryInfoForFriendUI.Pallet, rItem.TopColorNo[cMarryInfoForFriendUI.Sex - 1], (int)Game.Type.Role.E_EquipType.Weapon, byType);                         // 武器 颜色
                Game.Logic.CHumManage.SeparatePatt(ref cMarryInfoForFriendUI.Pallet, rItem.MiddleColorNo[cMarryInfoForFriendUI.Sex - 1], (int)Game.Type.Role.E_EquipType.Clothes, byType);                   // 衣服 颜色
                Game.Logic.CHumManage.SeparatePatt(ref cMarryInfoForFriendUI.Pallet, rItem.BottomColorNo[cMarryInfoForFriendUI.Sex - 1], (int)Game.Type.Role.E_EquipType.Hat, byType);                      // 帽子 颜色
                Game.Logic.CHumManage.SeparatePatt(ref cMarryInfoForFriendUI.Pallet, rItem.WeaponColorNo[cMarryInfoForFriendUI.Sex - 1], 4, byType);                    // 装饰 颜色
            }
        }

        int iSize = 0;
        int iLen = 0;
        int iLen2 = 0;
        byte bySentenceSize = 0;
        byte[] a_bySentence = null;
        string strSentence = string.Empty;

        // The stats come after the equipment and palette data, in this exact order.
        cMarryInfoForFriendUI.Hp = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos);
        cMarryInfoForFriendUI.Sp = CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos);
        cMarryInfoForFriendUI.Stg = CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos);
        cMarryInfoForFriendUI.Con = CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos);
        cMarryInfoForFriendUI.Int = CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos);
        cMarryInfoForFriendUI.Wis = CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos);
        cMarryInfoForFriendUI.Agi = CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos);
        cMarryInfoForFriendUI.Lv = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
        cMarryInfoForFriendUI.Exp = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos);
        cMarryInfoForFriendUI.Degree = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
        cMarryInfoForFriendUI.Job = (Game.Type.E_CareerType)(CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos));
        wSceneNum = CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos);
        // The name, orgName and NickName strings each have an int length prefix, while the final
        // sentence has a byte prefix, so it is at most 255 bytes.
        iSize = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos);
        a_bySentence = CBaseConnect.PacketReadOne<byte[]>(strPacket, ref iPos, iSize);

        cMarryInfoForFriendUI.Name = Game.Utility.GTransWordsFunc.GetString(a_bySentence, true);

        iLen = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos);
        a_bySentence = CBaseConnect.PacketReadOne<byte[]>(strPacket, ref iPos, iLen);

        cMarryInfoForFriendUI.orgName = Game.Utility.GTransWordsFunc.GetString(a_bySentence, true);

        iLen2 = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos);
        a_bySentence = CBaseConnect.PacketReadOne<byte[]>(strPacket, ref iPos, iLen2);

        cMarryInfoForFriendUI.NickName = Game.Utility.GTransWordsFunc.GetString(a_bySentence, true);

        bySentenceSize = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);
        a_bySentence = CBaseConnect.PacketReadOne<byte[]>(strPacket, ref iPos, bySentenceSize);
        strSentence = Game.Utility.GTransWordsFunc.GetString(a_bySentence, true);

        // For example, a sentence "A" and a scene whose name is "B" produce "A B".
        strSceneStr = strSentence + " " + Game.Data.DataMgrs.SceneData.GetName(wSceneNum);

        // 只有在 得到 服务器发来 全部好友信息时 才执行此操作
        if (WL.GameManager != null && WL.GameManager.FriendManager != null && WL.GameManager.FriendManager.IsRevAllFriend)
        {
            // Without the full friend list, the spouse is not added to the top here.
            WL.GameManager.FriendManager.AddMarryToTop(cMarryInfoForFriendUI);
        }
    }

    /// <summary>
    /// 得到了 服务器发来的 配偶 ID
    /// </summary>
    /// <param name="strPacket"></param>
    /// <param name="iPos"></param>
    public void SetMarryID(string strPacket, ref int iPos)
    {
        // Reads only the spouse ID and advances iPos by one int.
        WL.InGamePlayer.MarryId = CBaseConnect.PacketReadOne<int>(strPacket, ref iPos);
    }

    /// <summary>
    /// 根据传过来的 ID 设置配偶
    /// </summary>
    /// <param name="iHID"></param>
    /// <param name="iMID"></param>
    public void SetMarryHum(int iHID, int iMID)
    {
        // If no player has iHID, the method returns before cMarryHum is touched and the card does
        // not appear.
        cHeadHum = WL.GameManager.HumManage.FindPlayer(iHID);

        if (cHeadHum == null)
        {
            return;
        }

        // 如果已经变身则 还原 变身前的 装备、性别 颜色(此情况应该不存在)
        if (cHeadHum.BodyOffId != 0)
        {
            // FindPlayer returns a reference, so this reset changes the live player object itself.
            cHeadHum.BodyOffId = 0;
            // 性别
            cHeadHum.Sex = cHeadHum.OldSex;
            // 颜色
            cHeadHum.Pallet = cHeadHum.OldPallet;
        }

        // The spouse is always the object GetMsg built last; if there is none yet, the method
        // returns without showing the card.
        cMarryHum = cMarryInfoForFriendUI;

        if (cMarryHum == null)
        {
            return;
        }

        // 如果已经变身则 还原 变身前的 装备、性别 颜色(此情况应该不存在)
        if (cMarryHum.BodyOffId != 0)
        {
            cMarryHum.BodyOffId = 0;
            // 性别
            cMarryHum.Sex = cMarryHum.OldSex;
            // 颜色
            cMarryHum.Pallet = cMarryHum.OldPallet;
        }

        // Runs only after both people are set, because DoUpdate needs both of them.
        TriggerAppear();
    }

    /// <summary>
    /// 传进来的 在线状态
    /// </summary>
    /// <param name="strPacket"></param>
    /// <param name="iPos"></param>
    public void SetLineType(string strPacket, ref int iPos)
    {
        // The status is stored even when the friend list is not updated below.
        byLineType = CBaseConnect.PacketReadOne<byte>(strPacket, ref iPos);

        // FriendList[1] is updated only when a spouse has been parsed, the friend manager exists,
        // CurrentFriendNum is at least 1, and that entry's ID equals the player's MarryId.
        if (cMarryInfoForFriendUI != null && WL.GameManager != null && WL.GameManager.FriendManager != null && WL.GameManager.FriendManager.CurrentFriendNum >= 1 && WL.GameManager.FriendManager.FriendList[1].ID == WL.InGamePlayer.MarryId)
        {
            WL.GameManager.FriendManager.FriendList[1].ConnectStatus = byLineType;
        }
    }
}
