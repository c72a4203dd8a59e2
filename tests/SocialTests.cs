using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Game.Connect;
using Game.Data;
using Game.Logic;
using Game.Type;
using Game.Type.Role;
using UnityEngine;
using Xunit;
using static GameHost;

/// <summary>The social jobs: guild (main type 87), PK arena (183), wedding (45): packets through CConnect.RevPacket,
/// forms opened and clicked as the game does, requests read from a local listener.</summary>
public class SocialTests
{
    const int C_Me = 4711;
    static Cplayer BootWithPlayer() { GameHost.Boot().HumManage.LoginCallCreatePlayer(); WL.InGamePlayer.ID = C_Me; return WL.InGamePlayer; }

    static COtherPlayer AddOther(int iID)      // a player the scene holds
    {
        COtherPlayer cOther = ScriptableObject.CreateInstance<COtherPlayer>();
        cOther.ID = iID;
        return WL.GameManager.HumManage.OtherPlayers[iID] = cOther;
    }

    /// <summary>Hands a received packet to CConnect; nothing may reach the error log (RevPacket logs a handler's exception).</summary>
    static void Rev(string strPacket)
    {
        TextWriter cOld = Console.Error;
        StringWriter cErr = new StringWriter(); Console.SetError(cErr);
        try { WL.GameManager.FConnect.RevPacket(strPacket); } finally { Console.SetError(cOld); }
        Assert.Equal("", cErr.ToString());
    }

    /// <summary>Runs fBody with FConnect linked to a local listener; then unlinks and drops the test's form objects.</summary>
    static void WithServer(Action<TcpClient> fBody, params string[] aryPrefabs)
    {
        TcpListener cListener = new TcpListener(IPAddress.Loopback, 0);
        cListener.Start();
        try
        {
            Assert.True(WL.GameManager.FConnect.DoConnect("127.0.0.1", ((IPEndPoint)cListener.LocalEndpoint).Port));
            using (TcpClient cServer = cListener.AcceptTcpClient()) { cServer.ReceiveTimeout = 3000; fBody(cServer); }
        }
        finally
        {
            cListener.Stop();
            WL.GameManager.FConnect.DoDisconnect();
            foreach (string strName in aryPrefabs) Resources.Register("Prefabs/" + strName, null);
        }
    }

    static void AssertNothingMoreSent(TcpClient cServer) { System.Threading.Thread.Sleep(50); Assert.Equal(0, cServer.Available); }

    static GameObject Find(GameObject oRoot, string strPath) => oRoot.transform.Find(strPath).gameObject;
    static string Label(GameObject oRoot, string strPath) => Find(oRoot, strPath).GetComponent<UILabel>().text;
    static bool Active(GameObject oRoot, string strPath) => Find(oRoot, strPath).activeSelf;

    // one member of the guild info (NewOrg 101): id, name, lv, job, degree, element, sex, head, palettes,
    // nickname, donation, 5 rights (organize, invite, warehouse view / use, emblem), 5 unread bytes
    static string Member(int iID, string strName, int iInvite) => I(iID) + S(strName) + B(30) + B(1) + B(2) + B(3) + B(1) + B(4)
        + I(0) + I(0) + S("") + I(0) + B(0) + B(iInvite) + B(0) + B(0) + B(0) + "\0\0\0\0\0";

    // name, deputies, slots (deputy seats 2..5 count, those past the deputies carry nothing), members, declaration, 2 dates, no-ally
    static string GuildInfo(string strName, int iDeputies, int iSlots, string strMembers, string strDecl) => B(87) + B(101) + S(strName)
        + B(iDeputies) + B(iSlots) + strMembers + S(strDecl) + CBaseConnect.FloatToChar(0f) + CBaseConnect.FloatToChar(0f) + B(0);

    // one join request (NewOrg 70): id, name, lv, job, element, sex, head, palettes
    static string Apply(int iID, string strName) => I(iID) + S(strName) + B(20) + B(1) + B(2) + B(1) + B(3) + I(0) + I(0);

    // one suggested guild (NewOrg 56): serial, name (int length), wins, members, lv, chief (int length)
    static string Suggest(uint dwSerial, string strName, string strChief) => CBaseConnect.DWordToChar(dwSerial)
        + I(strName.Length) + strName + I(12) + I(30) + B(3) + I(strChief.Length) + strChief;

    [Fact]
    public void Guild_MemberListDeclarationAndJoinRequestsReachTheGuildForm()
    {
        Cplayer cPlayer = BootWithPlayer();
        COrganManager cOrgan = WL.GameManager.OrganManager;
        UseShippedViews();
        WithServer(cServer =>
        {
            // the chief (me, may accept requests), no deputies, a member in slot 6
            Rev(GuildInfo("Dragons", 0, 6, Member(C_Me, "Me", 1) + Member(5002, "Ann", 0), "Hello"));
            Assert.Equal("Dragons", cPlayer.ArmyGroupName);
            Assert.Equal(C_Me, cPlayer.GeneralID);
            GameObject oShow = Open(UIHandle.UI_GuildForm);
            Assert.Equal("Dragons", Label(oShow, "Lab_Name"));
            Assert.Equal("Ann", Label(oShow, "Panel_Member/Grid/6/Lab_Name"));
            Assert.True(Active(oShow, "Panel_Apply/Grid"));
            // NewOrg 116: the declaration is the rest of the packet
            Assert.Equal("Hello", Label(oShow, "Lab_Declaration"));
            Rev(B(87) + B(116) + "Be kind");
            Assert.Equal("Be kind", Label(oShow, "Lab_Declaration"));
            // NewOrg 70: two requests become two rows; Agree on one sends the answer
            Rev(B(87) + B(70) + B(2) + Apply(9001, "Bob") + Apply(9002, "Cat"));
            Assert.Equal(2, cOrgan.ApplyJoinOrgNum);
            Assert.Equal("Cat  Lv20", Label(oShow, "Panel_Apply/Grid/9002/Lab_Name"));
            Assert.True(UICamera.Click(Find(oShow, "Panel_Apply/Grid/9001/Btn_Agree")));
            Assert.Equal(B(87) + B((byte)NetMessage_Game_GuildOperate.ApplyOrgAns) + I(C_Me) + I(9001) + B(1), GameHost.ReadPacket(cServer));
            // NewOrg 72: the answered request leaves the list and the form
            Rev(B(87) + B(72) + I(9001));
            Assert.False(cOrgan.dic_NJ_ApplyJoinOrgInfo.ContainsKey(9001));
            Assert.Null(oShow.transform.Find("Panel_Apply/Grid/9001"));
            // NewOrg 109: the member leaves, the list stays packed, the row is hidden
            Rev(B(87) + B(109) + I(5002));
            Assert.Equal(5, cOrgan.Se_MemberNum);
            Assert.False(Active(oShow, "Panel_Member/Grid/6"));
        });
    }

    [Fact]
    public void Guild_RecommendFormListsGuilds_ApplyClickSendsTheRequest_JoiningOpensTheGuildForm()
    {
        BootWithPlayer();
        UseShippedViews();
        WithServer(cServer =>
        {
            // opening asks for suggestions
            CUI_RecommendGuildForm cForm = UIHandle.UI_RecommendGuildForm;
            Open(cForm);
            Assert.Equal(B(87) + B(56) + I(C_Me), GameHost.ReadPacket(cServer));
            Rev(B(87) + B(56) + I(2) + Suggest(301, "Wolves", "Ann") + Suggest(302, "Bears", "Bob"));
            Transform tGrid = cForm.FShowObj.transform.Find("List/Grid_Info");
            Assert.Equal(3, tGrid.childCount);      // the hidden template and a row each
            GameObject oRow = tGrid.GetChild(2).gameObject;
            Assert.Equal("Bears", Label(oRow, "Label_OrgName"));
            Assert.Equal("Bob", Label(oRow, "Label_ChiefName"));
            // Apply: the row waits, the request names the guild's serial and me
            Assert.True(UICamera.Click(Find(oRow, "Btn_ApplyFor")));
            Assert.False(Active(oRow, "Btn_ApplyFor"));
            Assert.True(Active(oRow, "Label_WaitAns"));
            Assert.Equal(B(87) + B((byte)NetMessage_Game_GuildOperate.ApplyOrg) + CBaseConnect.DWordToChar(302) + I(C_Me), GameHost.ReadPacket(cServer));
            // accepted: the guild info arrives, the recommend form gives way to the guild form
            Rev(GuildInfo("Bears", 0, 1, Member(C_Me, "Me", 0), ""));
            Assert.Equal("Bears", WL.InGamePlayer.ArmyGroupName);
            Assert.False(cForm.Visible);
            GameHost.StepUntil(() => UIHandle.UI_GuildForm.Visible);
            Assert.True(UIHandle.UI_GuildForm.Visible);
        });
    }

    [Fact]
    public void Guild_DeputySeatsStayPackedAndLeavingClearsTheGuild()
    {
        Cplayer cPlayer = BootWithPlayer();
        COrganManager cOrgan = WL.GameManager.OrganManager;
        // 2 deputies: slots 1..3 and 6..7 carry members, 4 and 5 nothing
        Rev(GuildInfo("Owls", 2, 7, Member(5001, "Chief", 1) + Member(5002, "D1", 0) + Member(5003, "D2", 0)
            + Member(C_Me, "Me", 0) + Member(5007, "M7", 0), ""));
        Assert.Equal(C_Me, cOrgan.Se_ArmyMemberList[6].ID);
        Assert.Equal(5001, cPlayer.GeneralID);
        Assert.True(cOrgan.IsGeneral(5003));
        // a deputy leaves: the next deputy moves up, its seat empties
        Rev(B(87) + B(109) + I(5002));
        Assert.Equal(1, cOrgan.deputyNum);
        Assert.Equal(5003, cOrgan.Se_ArmyMemberList[2].ID);
        Assert.Equal(0, cOrgan.Se_ArmyMemberList[3].ID);
        Assert.False(cOrgan.IsGeneral(5002));
        // NewOrg 44: online state of members (0 = online); unknown ids are skipped
        Assert.False(cOrgan.IsOnline(5007));
        Rev(B(87) + B(44) + I(6060) + B(0) + I(5007) + B(0));
        Assert.True(cOrgan.IsOnline(5007));
        // NewOrg 70: a request already listed is skipped, the later ones are added; 74 clears them all
        Rev(B(87) + B(70) + B(1) + Apply(9001, "Bob"));
        Rev(B(87) + B(70) + B(2) + Apply(9001, "Bob") + Apply(9002, "Cat"));
        Assert.True(cOrgan.dic_NJ_ApplyJoinOrgInfo.ContainsKey(9002));
        Rev(B(87) + B(74));
        Assert.Empty(cOrgan.dic_NJ_ApplyJoinOrgInfo);
        // NewOrg 110: another leaving changes nothing; I leave: the guild is gone
        Rev(B(87) + B(110) + B(0) + I(5007));
        Assert.Equal("Owls", cOrgan.Name);
        Rev(B(87) + B(110) + B(0) + I(C_Me));
        Assert.Equal("", cOrgan.Name);
        Assert.False(cPlayer.FHaveArmyGroup);
        Assert.Equal(0, cPlayer.GeneralID);
        Assert.False(cOrgan.IsGeneral(5001));
    }

    [Fact]
    public void Guild_DismissedByTheServer_ThePlayerNoLongerShowsTheGuild()
    {
        Cplayer cPlayer = BootWithPlayer();
        Rev(GuildInfo("Owls", 0, 1, Member(C_Me, "Me", 0), ""));
        Assert.Equal(("Owls", true), (cPlayer.ArmyGroupName, cPlayer.FHaveArmyGroup));
        // NewOrg 114 [0]: the guild is dismissed
        Rev(B(87) + B(114) + B(0));
        Assert.Equal(("", false, 0), (cPlayer.ArmyGroupName, cPlayer.FHaveArmyGroup, cPlayer.GeneralID));
    }

    static string Pk(E_DC_PkTcpType eKind) => B(183) + B((byte)eKind);
    static string PkReq(E_CL_PkTcpType eKind) => B(183) + B((byte)eKind);
    // the queue info: offline flag, my wins, my victories, 3 chests (level, kind), then queued ids until the end
    static string PkQueue(int iChests, string strIDs) => Pk(E_DC_PkTcpType.DC_REPLIST) + B(1) + I(50) + W(7)
        + (B(iChests >= 1 ? 1 : 0) + W(2)) + (B(iChests >= 2 ? 1 : 0) + W(2)) + (B(iChests >= 3 ? 1 : 0) + W(3)) + strIDs;

    // one ranked player: id, wins, sex, head, palettes, lv, name, job
    static string Ranked(int iID) => I(iID) + I(100 - iID) + B(1) + B(2) + I(0) + I(0) + B(40) + S("P" + iID) + B(3);

    static GameObject PkForm()
    {
        // the shipped view, as the game takes it from the download or Resources (WL.InstanceGameObject)
        Resources.Register("Prefabs/Form_Pk", GameHost.ShippedView("Form/Form_Pk"));
        UIHandle.UI_PkForm.Appear();
        return UIHandle.UI_PkForm.FShowObj;
    }

    [Fact]
    public void Pk_QueueMatchButtonAndRankListReachThePkForm()
    {
        Cplayer cPlayer = BootWithPlayer();
        cPlayer.Energy = 5;
        CPkManager cPk = WL.GameManager.PkManager;
        AddOther(8080);
        WithServer(cServer =>
        {
            // opening asks for the rank list (none cached yet) and for my neighbours
            GameObject oShow = PkForm();
            Assert.Equal(PkReq(E_CL_PkTcpType.CL_SEND_K), GameHost.ReadPacket(cServer));
            Assert.Equal(PkReq(E_CL_PkTcpType.CL_GAS_K), GameHost.ReadPacket(cServer));
            // only queued players loaded here are kept
            Rev(PkQueue(1, I(8080) + I(9999)));
            Assert.Equal(50, cPlayer.PKWinNum_Total);
            Assert.Equal(1, cPk.PkRewards[1]);
            Assert.Equal(1, cPk.GetPkPlayersCount());
            // Match sends the join; the server's echo of my id puts me in the queue
            Assert.True(UICamera.Click(Find(oShow, "Btn_Match")));
            Assert.Equal(PkReq(E_CL_PkTcpType.CL_REQPKREGP) + I(C_Me), GameHost.ReadPacket(cServer));
            Assert.True(Active(oShow, "Btn_CancelMatch"));
            Rev(Pk(E_DC_PkTcpType.DC_NEWREP) + I(C_Me));
            Assert.True(cPk.IsInPkQueue);
            Assert.False(cPk.mIsSendingJoinQueueRequire);
            Rev(Pk(E_DC_PkTcpType.DC_DELP) + I(8080));
            Assert.Equal(1, cPk.GetPkPlayersCount());     // me
            // the rank list: part tag, my id, my rank, count, players; pages of four
            Rev(Pk(E_DC_PkTcpType.DC_K) + B(0) + I(C_Me) + I(6) + W(6) + Ranked(1) + Ranked(2) + Ranked(3) + Ranked(4) + Ranked(5) + Ranked(6));
            Assert.Equal(6, cPlayer.PkRankTotal);
            Assert.Equal("6", Label(oShow, "Lab_MyRank"));
            Assert.Equal("4", Label(oShow, "Rank/Grid/Row4/Lab_Rank"));
            Assert.False(Active(oShow, "Rank/Grid/Row5"));
            Assert.True(UICamera.Click(Find(oShow, "Rank/Btn_Next4")));
            Assert.Equal("5", Label(oShow, "Rank/Grid/Row1/Lab_Rank"));
            Assert.Equal("6", Label(oShow, "Rank/Grid/Row2/Lab_Rank"));
            Assert.False(Active(oShow, "Rank/Grid/Row3"));
            Assert.Equal("2", Label(oShow, "Rank/Lab_Page"));
        }, "Form_Pk");
    }

    [Fact]
    public void Pk_JoinIsRefusedWithoutEnergyOrChestSpaceOrInATeam_AndUnansweredFallsBack()
    {
        Cplayer cPlayer = BootWithPlayer();
        CPkManager cPk = WL.GameManager.PkManager;
        WithServer(cServer =>
        {
            GameObject oShow = PkForm();
            GameObject oMatch = Find(oShow, "Btn_Match");
            GameHost.ReadPacket(cServer);
            GameHost.ReadPacket(cServer);
            // no energy: the regain panel
            cPlayer.Energy = 0;
            Assert.True(UICamera.Click(oMatch));
            Assert.True(Active(oShow, "EnergyShortage"));
            Assert.True(Active(oShow, "RegainEnergy"));
            // three chests held: no space
            cPlayer.Energy = 5;
            Rev(PkQueue(3, ""));
            Assert.True(UICamera.Click(oMatch));
            Assert.True(Active(oShow, "NoTreasureSpace"));
            // in a team
            Rev(PkQueue(0, ""));
            cPlayer.TeamStatus = E_TeamStatus.Leader;
            Assert.True(UICamera.Click(oMatch));
            cPlayer.TeamStatus = E_TeamStatus.None;
            // only now sent; no echo within 8 s: lost link, Match again
            Assert.True(UICamera.Click(oMatch));
            Assert.Equal(PkReq(E_CL_PkTcpType.CL_REQPKREGP) + I(C_Me), GameHost.ReadPacket(cServer));
            AssertNothingMoreSent(cServer);
            Assert.True(cPk.mIsSendingJoinQueueRequire);
            GameHost.Step(250);
            Assert.False(cPk.mIsSendingJoinQueueRequire);
            Assert.True(Active(oShow, "LostLink"));
            Assert.True(oMatch.activeSelf);
            Assert.False(cPk.IsInPkQueue);
        }, "Form_Pk");
    }

    [Fact]
    public void Wedding_SpouseBridalSeatAndDivorceComeFromTheServer()
    {
        Cplayer cPlayer = BootWithPlayer();
        COtherPlayer cOther = AddOther(8080);
        WithServer(cServer =>
        {
            // the refresh is asked only with a spouse; 9 names the spouse
            WL.GameManager.WeddingManager.SedMarryFresh();
            Rev(B(45) + B(9) + I(8080));
            Assert.Equal(8080, cPlayer.MarryId);
            WL.GameManager.WeddingManager.SedMarryFresh();
            Assert.Equal(B(45) + B(4), GameHost.ReadPacket(cServer));
            AssertNothingMoreSent(cServer);
            // 22: my bridal dress; 30: another's (a player not loaded here: nothing read, nothing set)
            Rev(B(45) + B(22) + B(1));
            Assert.True(cPlayer.bIsBridal);
            Rev(B(45) + B(30) + I(8080) + B(1));
            Assert.True(cOther.bIsBridal);
            Rev(B(45) + B(30) + I(7777) + B(1));
            // 13: seated (id, scene, x, y) without walking; 14 / 15: the love bath on and off
            Rev(B(45) + B(13) + I(C_Me) + W(10001) + W(12) + W(34));
            Assert.Equal(12, cPlayer.DestX);
            Rev(B(45) + B(14) + I(8080));
            Assert.True(cOther.DoLoveBath);
            Rev(B(45) + B(15) + I(8080));
            Assert.False(cOther.DoLoveBath);
            // 24 / 9: divorced
            Rev(B(45) + B(24) + B(9));
            Assert.Equal(0, cPlayer.MarryId);
        });
    }

    /// <summary>Forms from the shipped views: downloads from content/ (Resources views ship beside the tests).</summary>
    static void UseShippedViews()
    {
        WL.GameManager.DownloadManager.SetInUseUrlPath(true, GameHost.ContentUrl());
        WL.GameManager.DownloadManager.SetInUseUrlPath(false, GameHost.ContentUrl());
    }

    static GameObject Open(CBaseForm cForm)
    {
        if (!cForm.Visible) cForm.Appear();
        GameHost.StepUntil(() => cForm.FShowObj != null && cForm.Visible, 1);
        Assert.True(cForm.Visible);
        return cForm.FShowObj;
    }

    // one friend of the list (14/6): id, name, lv, job, degree, element, sex, head, palettes, nickname, guild, PK wins
    static string Friend(int iID, string strName) => I(iID) + S(strName) + B(20) + B(1) + B(0) + B(1) + B(1) + B(2) + I(0) + I(0) + S("") + S("") + I(0);

    [Fact]
    public void Friend_PlayerCardAddsOn14_TheAnswerAndTheListFillTheFriends()
    {
        BootWithPlayer();
        COtherPlayer cAnn = AddOther(8080);
        cAnn.Name = "Ann";
        UseShippedViews();
        CFriendManager cFriends = WL.GameManager.FriendManager;
        WithServer(cServer =>
        {
            UIHandle.UI_ClickPlayerForm.ShowPlayer(cAnn);
            GameObject oCard = Open(UIHandle.UI_ClickPlayerForm);
            Assert.True(UICamera.Click(Find(oCard, "Grid_BtnList/Btn_AddFriend")));
            Assert.Equal(B(14) + B(2) + I(8080), GameHost.ReadPacket(cServer));
            Rev(B(14) + B(2) + I(8080) + B(1));
            Assert.Equal("Ann", cFriends.FriendList[1].Name);
            // the whole list fills the friend form (the main form's Btn_Chat); a row's delete asks, then sends 14/4
            Rev(B(14) + B(6) + Friend(8080, "Ann") + Friend(9001, "Bob"));
            Assert.Equal((2, "Bob"), (cFriends.CurrentFriendNum, cFriends.FriendList[2].Name));
            Transform tGrid = Open(UIHandle.UI_FriendForm).transform.Find("Panel_FriendList/Grid_Friend");
            GameObject oBob = null;
            foreach (Transform t in tGrid) if (t.gameObject.activeSelf && Label(t.gameObject, "Label_PlayerName") == "Bob") oBob = t.gameObject;
            Assert.True(UICamera.Click(oBob));      // selecting the row shows its delete
            Assert.True(UICamera.Click(Find(oBob, "Btn_delete")));
            Assert.True(UICamera.Click(Find(Open(UIHandle.WarningMsgForm), "Btn_Confirm")));
            Assert.Equal(B(14) + B(4) + I(9001), GameHost.ReadPacket(cServer));
            Rev(B(14) + B(4) + I(9001));
            Assert.Equal(1, cFriends.CurrentFriendNum);
        });
    }

    [Fact]
    public void Chat_TheCardsPrivateTargetGoesToTheSendForm_APlayerNearbyIsFoundByName()
    {
        BootWithPlayer();
        COtherPlayer cAnn = AddOther(8080);
        cAnn.Name = "Ann";
        UseShippedViews();
        WithServer(cServer =>
        {
            GameObject oChat = Open(UIHandle.UI_NewChatMsgForm);
            UIHandle.UI_ClickPlayerForm.ShowPlayer(cAnn);
            Assert.True(UICamera.Click(Find(Open(UIHandle.UI_ClickPlayerForm), "Grid_BtnList/Btn_SendMsg")));
            Assert.Equal("Ann", Label(oChat, "ChatMsg/Lab_Target"));
            Assert.True(UICamera.Click(Find(oChat, "Btn_SendMsg")));
            GameObject oSend = Open(UIHandle.UI_BlessBallon);
            Assert.Equal("Ann", Find(oSend, "Input").GetComponent<UIInput>().value);
            Find(oSend, "Input2").GetComponent<UIInput>().value = "hi";
            Assert.True(UICamera.Click(Find(oSend, "Btn_spite2")));
            string strSent = GameHost.ReadPacket(cServer);
            Assert.Equal(B(23) + B(129) + B(0) + I(8080), strSent.Substring(0, 7));
        });
    }

    [Fact]
    public void Guild_CreateInAnEvent_ManageButtonsSend_AddedMemberArrives()
    {
        Cplayer cPlayer = BootWithPlayer();
        COrganManager cOrgan = WL.GameManager.OrganManager;
        UseShippedViews();
        WithServer(cServer =>
        {
            // the create-guild NPC's event: the server asks for the name (39/1), the form answers on 39/1
            WL.GameManager.EventManage.DoingEvent = true;
            Rev(B(39) + B(1));
            GameObject oCreate = Open(UIHandle.UI_CreateGuildForm);
            Find(oCreate, "Label_ENTERNAME").GetComponent<UIInput>().value = "Owls";
            Assert.True(UICamera.Click(Find(oCreate, "Btn_determine")));
            Assert.Equal(B(39) + B(1) + "Owls", GameHost.ReadPacket(cServer));
            WL.GameManager.EventManage.DoingEvent = false;
            // in a guild: declaration and expel from the guild form
            Rev(GuildInfo("Owls", 0, 6, Member(C_Me, "Me", 1) + Member(5002, "Ann", 0), ""));
            GameObject oGuild = Open(UIHandle.UI_GuildForm);
            Find(oGuild, "Input_Declaration").GetComponent<UIInput>().value = "Be kind";
            Assert.True(UICamera.Click(Find(oGuild, "Btn_Declaration")));
            Assert.Equal(B(87) + B(104) + "Be kind", GameHost.ReadPacket(cServer));
            Assert.True(UICamera.Click(Find(oGuild, "Panel_Member/Grid/6/Btn_Expel")));
            Assert.Equal(B(87) + B(108) + I(5002), GameHost.ReadPacket(cServer));
            // 9/08/06 (106): a member added; 9/08/22 (122): an error shown, nothing thrown
            Rev(B(87) + B(106) + I(5003) + S("Cat") + B(30) + B(1) + B(2) + B(3) + B(1) + B(4) + B(0) + I(0) + I(0));
            Assert.Contains(cOrgan.Se_ArmyMemberList, m => m.ID == 5003);
            Rev(B(87) + B(122) + B(3));
        });
    }

    [Fact]
    public void House_OwnerAndFurnitureArrive_TheOwnersClickOpensTheMakingList_TheQueueIsAnswered()
    {
        Cplayer cPlayer = BootWithPlayer();
        UseShippedViews();
        foreach (CDataBehaviour cMgr in new CDataBehaviour[] { DataMgrs.SceneData, DataMgrs.ItemData, DataMgrs.Compound2Data })
            Assert.True(cMgr.LoadBundleData(cMgr.DataFileName, GameHost.Fetch(GameHost.ContentUrl() + "PC/Data/" + cMgr.DataFileName + ".unity3d").assetBundle));
        // the house's owner (me) and size (62/80), then the home map with the shipped House and Form_House
        Rev(B(62) + B(80) + I(C_Me) + B(1) + W(0) + W(0) + W(0));
        cPlayer.SceneNum = 63501;
        WL.GameManager.StartChangePlayerGameScene(E_ChangePlrSceneNeed.MapData);
        GameHost.StepUntil(() => CHouseForm.Instance != null, 3);
        // the furniture (62/81): the machine 36002 in slot 1
        Rev(B(62) + B(81) + W(1) + W(36002) + I(0) + I(-300) + I(0) + B(0) + B(1));
        TGdUtensil cMachine = CUtensilManage.Instance.UtensilAry[1];
        GameHost.Step(1);
        Assert.True(UICamera.Click(cMachine.gameObject));
        GameObject oFur = CFurnitureForm.Instance.gameObject;
        Assert.True(oFur.activeSelf);
        Assert.Contains(DataMgrs.ItemData.GetName(36002), CFurnitureForm.Instance.Label_0.text);
        Assert.True(UICamera.Click(Find(oFur, "Btn_Use")));
        Assert.True(CHouseForm.Instance.Form_MakeList.activeSelf);
        Assert.Equal(DataMgrs.ItemData.GetName(20003), Label(CHouseForm.Instance.Form_MakeList, "Scroll View/Grid/1/Label"));
        // the making queue (64/1): item, count, seconds, making
        Rev(B(64) + B(1) + B(1) + W(20003) + B(2) + I(30) + B(1));
        Assert.Equal((20003, 2, true), (CUtensilManage.Instance.MakingThingAry[1].Id, CUtensilManage.Instance.MakingThingAry[1].Quant, CUtensilManage.Instance.MakingThingAry[1].bMaking));
    }

    [Fact]
    public void Blacklist_ListAddAndDeleteArriveOnTheirMainType_TheAddAndDeleteTellOnScreen()
    {
        BootWithPlayer();
        CBlackNameListManager cBlack = WL.GameManager.BlackNameListManager;
        // main type CConnect.C_Type_BlackNameList: 1 the list (id, name ...), 2 added, 3 deleted, 0 the count
        Rev(B(CConnect.C_Type_BlackNameList) + B(1) + I(9001) + S("Bob") + I(9002) + S("Cat"));
        Assert.Equal((2, "Cat"), (cBlack.BlackListNum, cBlack.BlackList[9002]));
        Rev(B(CConnect.C_Type_BlackNameList) + B(2) + I(9003) + S("Dan"));
        Rev(B(CConnect.C_Type_BlackNameList) + B(3) + I(9001) + S("Bob"));
        Assert.Equal(new[] { 9002, 9003 }, cBlack.BlackList.Keys);
        Rev(B(CConnect.C_Type_BlackNameList) + B(0) + W(7));
        Assert.Equal(7, cBlack.BlackListNum);
        GameHost.Step(30);
        Transform tFly = WL.FormRoot.transform.Find("FlyMsgPanel");
        Assert.Contains(tFly.GetComponentsInChildren<UILabel>(), c => c.text.Contains("Dan"));
    }

    // one inn pet (31/7): slot, id, exp, lv, hp, sp, int, stg, con, agi, wis, died, faith, grow, skill points, name, 3 skills, 6 equips, degree, potential, modeling
    static string InnPet(int iSlot, int iNpc, string strName) => B(iSlot) + W(iNpc) + I(0) + B(5) + I(80) + W(20) + W(1) + W(1) + W(1) + W(1) + W(1)
        + B(0) + B(50) + B(1) + W(0) + S(strName) + B(0) + I(0) + B(0) + I(0) + B(0) + I(0) + W(0) + W(0) + W(0) + W(0) + W(0) + W(0) + B(0) + B(0) + W(0);

    [Fact]
    public void Inn_TheListInTheInnkeepersEventOpensTheInnForm_ASlotShowsItsPet()
    {
        BootWithPlayer();
        UseShippedViews();
        Assert.True(DataMgrs.NpcData.LoadBundleData(DataMgrs.NpcData.DataFileName, GameHost.Fetch(GameHost.ContentUrl() + "PC/Data/" + DataMgrs.NpcData.DataFileName + ".unity3d").assetBundle));
        WL.GameManager.EventManage.DoingEvent = true;
        Rev(B(CConnect.C_Type_INN) + B(7) + InnPet(1, 401, "Rex"));
        Assert.Equal("Rex", WL.GameManager.INNManager.INNFNpcList[1].Name);
        GameObject oInn = Open(UIHandle.INNForm);
        Assert.Contains(oInn.GetComponentsInChildren<UILabel>(), c => c.text == "Rex");
        WL.GameManager.EventManage.DoingEvent = false;
    }
    // one own pet (63/18): slot, NPC, exp, lv, hp, sp, 5 attributes, died, faith, grow kind, skill points, name,
    // 3 skills, 6 equips (22 bytes each: a float is 8), sublime, sport exp, degree, potential, modeling
    static string OwnPet(int iSlot, int iNpc, string strName) => B(iSlot) + W(iNpc) + I(0) + B(5) + I(80) + W(20) + W(1) + W(1) + W(1) + W(1) + W(1)
        + B(0) + B(50) + B(0) + W(0) + S(strName) + B(0) + I(0) + B(0) + I(0) + B(0) + I(0) + new string('\0', 6 * 22) + B(0) + B(0) + B(0) + B(0) + W(0);

    [Fact]
    public void Pet_TheGroupFormsPetButtonsSend_FightRestRideDismountRenameAndLeaveAnswersChangeThePet()
    {
        GameHost.EnterScene(1, 100, 100);
        Cplayer cPlayer = WL.InGamePlayer;
        Rev(B(63) + B(18) + OwnPet(1, 401, "Rex"));
        CFollowNpc cRex = cPlayer.Npc[1];
        WithServer(cServer =>
        {
            // Form_Main's Btn_Team, the pets' tab, slot 1's state menu, then one of its buttons
            Func<string, GameObject> fSlot = strButton =>
            {
                Assert.True(UICamera.Click(GameObject.Find("UI Root/Camera/Form_Main/Buttons/Btn_Team")));
                GameObject oGroup = Open(UIHandle.UI_GroupForm);
                Find(oGroup, "Buttons/NPCGroup_1").GetComponent<UIToggle>().value = true;
                Assert.True(UICamera.Click(Find(oGroup, "Panel_NPC/Grid_Status/FNpc_CtrlState_1/Btn_ModifyState")));
                return Find(oGroup, "Panel_NPC/Grid_Status/FNpc_CtrlState_1/" + strButton);
            };
            Assert.True(UICamera.Click(fSlot("PetStatus/Btn_AssignFight")));
            Assert.Equal(B(41) + B(7) + I(401), GameHost.ReadPacket(cServer));
            Rev(B(41) + B(7) + I(401));
            Assert.Same(cRex, cPlayer.GoFightNpc);
            Assert.True(UICamera.Click(fSlot("PetStatus/Btn_AssignRest")));
            Assert.Equal(B(41) + B(8), GameHost.ReadPacket(cServer));
            Rev(B(41) + B(8) + I(cPlayer.ID));
            Assert.Null(cPlayer.GoFightNpc);
            Assert.True(UICamera.Click(fSlot("PetStatus/Btn_AssignRide")));
            Assert.Equal(B(40) + B(3) + B(1) + I(401), GameHost.ReadPacket(cServer));
            Rev(B(40) + B(3) + B(1) + I(cPlayer.ID) + I(401) + W(0));
            Assert.Same(cRex, cPlayer.FHorse);
            Assert.True(UICamera.Click(fSlot("PetStatus/Btn_AssignRest")));
            Assert.Equal(B(40) + B(2) + B(1) + I(401), GameHost.ReadPacket(cServer));
            Rev(B(40) + B(2) + I(cPlayer.ID));
            Assert.Null(cPlayer.FHorse);
            // the name: clicked, typed, Enter
            GameObject oName = fSlot("_NpcName");
            Assert.True(UICamera.Click(oName));
            oName.GetComponent<UIInput>().value = "Max";
            oName.GetComponent<UIInput>().Submit();
            Assert.Equal(B(40) + B(4) + B(1) + "Max", GameHost.ReadPacket(cServer));
            Rev(B(40) + B(4) + I(cPlayer.ID) + B(1) + "Max");
            Assert.Equal("Max", cRex.Name);
            Rev(B(40) + B(1) + I(cPlayer.ID) + B(1));
            Assert.Null(cPlayer.Npc[1]);
        });
    }

    [Fact]
    public void RidePets_AMapPacketWithFourRiders_IsReadRecordByRecordToTheEnd()
    {
        GameHost.EnterScene(1, 100, 100);
        Cplayer cPlayer = WL.InGamePlayer;
        Rev(B(63) + B(18) + OwnPet(1, 401, "Rex"));
        // 12/14: records of slot, player, pet, pet model (9 bytes); three riders elsewhere, then the player on Rex
        Rev(B(12) + B(14) + B(1) + I(5000) + W(402) + W(0) + B(1) + I(5001) + W(403) + W(0) + B(1) + I(5002) + W(404) + W(0)
            + B(1) + I(cPlayer.ID) + W(401) + W(0));
        Assert.Same(cPlayer.Npc[1], cPlayer.FHorse);
    }
    // another player in the town (12/7): ID, name, scene, x, y, sex, hair, palettes, 6 equipment words
    static void RevOther(int iID, string strName) => Rev(B(12) + B(7) + I(iID) + S(strName) + W(1) + W(100) + W(150) + B(1) + B(0) + I(0) + I(0) + W(10002) + W(0) + W(0) + W(0) + W(0) + W(0));

    [Fact]
    public void Team_TheGroupFormsLeaderKickAndLeaveSendOn42_15And15_6AnswersChangeTheTeam()
    {
        GameHost.EnterScene(1, 100, 100);
        Cplayer cPlayer = WL.InGamePlayer;
        RevOther(5000, "Bob");
        RevOther(5001, "Cat");
        Rev(B(15) + B(7) + I(cPlayer.ID) + I(5000));   // joined (eOpAcceptMsg): leader, member
        Rev(B(15) + B(7) + I(cPlayer.ID) + I(5001));
        WithServer(cServer =>
        {
            Assert.True(UICamera.Click(GameObject.Find("UI Root/Camera/Form_Main/Buttons/Btn_Team")));
            GameObject oPlayers = Find(Open(UIHandle.UI_GroupForm), "Panel_Players");
            Assert.Equal("Bob", Label(oPlayers, "Grid_PlayerGroup/Player_CtrlState_1/Player_Name"));
            Assert.True(UICamera.Click(Find(oPlayers, "Grid_PlayerGroup/Player_CtrlState_1/Btn_Leader")));
            Assert.Equal(B(42) + B(1) + B(1) + I(5000), GameHost.ReadPacket(cServer));
            Rev(B(15) + B(15) + B(3) + I(5000) + I(cPlayer.ID));     // the new leader, the one handing over
            Assert.Equal((E_TeamStatus.Member, 5000), (cPlayer.TeamStatus, cPlayer.Team.LeaderID));
            Rev(B(15) + B(15) + B(3) + I(cPlayer.ID) + I(5000));
            Assert.True(UICamera.Click(Find(oPlayers, "Grid_PlayerGroup/Player_CtrlState_2/Btn_AssugnLeave")));
            Assert.Equal(B(42) + B(2) + I(5001), GameHost.ReadPacket(cServer));
            Rev(B(15) + B(6) + I(5001));
            Assert.Equal(1, cPlayer.Team.PartnerNum);
            Assert.True(UICamera.Click(Find(oPlayers, "Btn_Disband")));
            Assert.Equal(B(42) + B(3) + I(cPlayer.ID), GameHost.ReadPacket(cServer));
            Rev(B(15) + B(6) + I(cPlayer.ID));
            Assert.Equal(E_TeamStatus.None, cPlayer.TeamStatus);
        });
    }

    [Fact]
    public void Team_WhenAnEarlierPartnerIsNotLoaded_TheMemberTrailsTheLeaderWithoutFaults()
    {
        GameHost.EnterScene(1, 100, 100);
        Rev(B(63) + B(7) + W(101) + B(1) + S("S1"));   // the server's "show other players"
        RevOther(5000, "Bob");
        Rev(B(15) + B(8) + I(5000) + B(2) + I(9999) + I(WL.InGamePlayer.ID));   // login team: leader, partners (9999 never sent)
        GameHost.AssertNoFault(GameHost.ErrorLog(() => GameHost.Step(3)));   // the follow refresh runs each frame
        Assert.Same(((Component)WL.GameManager.HumManage.FindPlayer(5000).Role).gameObject, WL.InGamePlayer.Role.FollowTarget);
    }

    [Fact]
    public void TrafficOrg_ThePlayerCardsAskAndInviteSendOn83_TheBoardingAndTheInviteArrive()
    {
        GameHost.EnterScene(1, 100, 100);
        Cplayer cPlayer = WL.InGamePlayer;
        Rev(B(63) + B(7) + W(101) + B(1) + S("S1"));   // the server's "show other players"
        RevOther(5000, "Bob");
        RevOther(5001, "Cat");
        string strTitle = S("Owls") + CBaseConnect.DoubleToChar(0);   // 87/115: each player's guild serial, name, join time
        Rev(B(87) + B(115) + I(cPlayer.ID) + I(7) + strTitle + I(5000) + I(7) + strTitle + I(5001) + I(7) + strTitle);
        // 83/6 one traffic org: slot, guild, master, vehicle, crew
        Rev(B(83) + B(6) + B(2) + I(7) + I(5001) + W(48010) + B(1) + I(5001));
        WithServer(cServer =>
        {
            Func<int, GameObject> fCard = iID =>
            {
                Assert.True(UICamera.Click(GameObject.Find("UI Root/Map/OtherPlayer_" + iID)));
                return Open(UIHandle.UI_ClickPlayerForm);
            };
            Assert.True(UICamera.Click(Find(fCard(5001), "Grid_BtnList/Btn_AskBoardOrg")));
            Assert.Equal(B(83) + B(2) + I(5001), GameHost.ReadPacket(cServer));
            Rev(B(83) + B(6) + B(1) + I(7) + I(cPlayer.ID) + W(48010) + B(1) + I(cPlayer.ID));
            Assert.True(UICamera.Click(Find(fCard(5000), "Grid_BtnList/Btn_InviteBoardOrg")));
            Assert.Equal(B(83) + B(1) + I(5000), GameHost.ReadPacket(cServer));
            Rev(B(83) + B(4) + I(5000) + B(2) + B(1));   // Bob boards slot 1
            Assert.Equal((2, (byte)1), (WL.GameManager.TrafficOrgManager.TraOrgInfo[1].byCrewCount, WL.GameManager.HumManage.FindPlayer(5000).byTraOrgIdx));
            // Cat's invite: the question's yes answers on 15/21
            Rev(B(83) + B(1) + I(5001) + W(48010));
            GameHost.StepUntil(() => GameObject.Find("UI Root/Camera/se_TalkMsgFormPlus/btn_ok_1") != null, 1);
            Assert.True(UICamera.Click(GameObject.Find("UI Root/Camera/se_TalkMsgFormPlus/btn_ok_1")));
            Assert.Equal(B(15) + B(21) + I(5001) + B(1), GameHost.ReadPacket(cServer));
        });
    }

    #region Pet vary, pillars, the house's own furniture and drag, the guild chest, wedding and gadget views (17d)
    static string Bag(int iSlot, int iItem, int iQuant) => B(156) + B(240) + B(iSlot) + W(iItem) + B(iQuant) + new string('\0', 28);
    static GameObject Click(GameObject oRoot, string strPath) { Assert.True(UICamera.Click(Find(oRoot, strPath)), strPath); GameHost.Step(1); return oRoot; }

    static bool Drag(GameObject go, GameObject goTarget)     // as the start's drag: the screen distance between the two
    {
        Camera cCam = UICamera.currentCamera;
        Vector3 v3Delta = cCam != null ? cCam.WorldToScreenPoint(goTarget.transform.position) - cCam.WorldToScreenPoint(go.transform.position)
            : goTarget.transform.position - go.transform.position;
        return UICamera.DragAndDrop(go, new Vector2(v3Delta.x, v3Delta.y), goTarget);
    }

    static Transform EnterHouse()      // the house's owner (me) and size (62/80), then the home map (23/89)
    {
        GameHost.EnterScene(1, 100, 100);
        Rev(B(62) + B(80) + I(C_Me) + B(1) + W(0) + W(0) + W(0));
        Rev(B(23) + B(89) + W(63501) + W(100) + W(100));
        GameHost.StepUntil(() => CHouseForm.Instance != null && CUtensilManage.Instance.isOwner(), 3);
        return CHouseManager.Instance.transform;
    }

    static GameObject UseFurniture(int iItem, CBaseForm cForm)      // a gadget placed (62/81), clicked, Form_Furniture's Btn_Use
    {
        Rev(B(62) + B(81) + W(1) + W(iItem) + I(31) + I(40) + I(1) + B(0) + B(0));
        GameHost.Step(1);
        Assert.True(UICamera.Click(CUtensilManage.Instance.UtensilAry[1].gameObject));
        Click(CFurnitureForm.Instance.gameObject, "Btn_Use");
        GameHost.StepUntil(() => cForm.Visible, 1);
        Rev(B(62) + B(81) + W(1) + W(0) + I(0) + I(0) + I(0) + B(0) + B(0));
        return cForm.FShowObj;
    }

    [Fact]
    public void PetVary_TheItemOnTheRoleOpensTheForm_TwoLockedPetsSend188_1_TheAnswerChangesTheLook()
    {
        GameHost.EnterScene(1, 100, 100);
        Cplayer cPlayer = WL.InGamePlayer;
        // the form takes beast pets (NPC kind 1): the shipped Puppy 401
        Rev(B(63) + B(18) + OwnPet(1, 401, "Rex") + OwnPet(2, 401, "Max"));
        Rev(Bag(5, 34496, 1));
        WithServer(cServer =>
        {
            Assert.True(UIHandle.UI_HotKeyForm.SetHotKey(E_HotKeyKind.HotKey_Item, 34496, 1));
            Click(UIHandle.UI_HotKeyForm.FShowObj, "HotKey1");
            Click(WL.GameManager.MapManage.gameObject, "Role");
            GameObject oVary = Open(UIHandle.PetvaryForm);
            Click(Click(oVary, "Pet1/Btn_Change/Btn_RightArrow"), "Pet1/Btn_Change/btn_lock");
            Click(Click(oVary, "Pet2/Btn_Change/Btn_RightArrow"), "Pet2/Btn_Change/btn_lock");
            Assert.Equal("Max", Label(oVary, "Pet2/Label_Name"));
            Click(oVary, "btn_vary");
            Click(UIHandle.WarningMsgForm.FShowObj, "Btn_Confirm");
            Assert.Equal(B(188) + B(1) + B(5) + B(1) + B(2), GameHost.ReadPacket(cServer));
            Rev(B(188) + B(1) + W(401) + W(102));      // the pet of NPC 401 takes NPC 102's look
            Assert.Equal(102, cPlayer.Npc[1].ModelingID);
        });
        PlayerPrefs.DeleteKey("HotKey_4711_0");
    }

    [Fact]
    public void House_PillarsArriveOnTheFurnitureTemplate_AnAdjustmentRemovesOne()
    {
        Transform tHouse = EnterHouse();
        // 65/12: floor 0, in part, one byte: byte 19 = 3 (cells (1,10) and (2,10)); 65/11: byte 19 = 1
        Rev(B(65) + B(12) + B(0) + B(2) + B(1) + B(19) + B(3));
        Func<int> fPillars = () => tHouse.GetComponentsInChildren<CPillarUtensil>().Count(c => c.name == "Pillar");
        Assert.Equal(2, fPillars());
        Rev(B(65) + B(11) + B(0) + B(2) + B(19) + B(1));
        Assert.Equal(1, fPillars());
    }

    [Fact]
    public void House_OwnFurnitureListsTheBagsChair_DraggedToTheFloorSends62_70_AMovedStoveSends62_3_TheAnswerPlacesIt()
    {
        Transform tHouse = EnterHouse();
        Rev(Bag(6, 36001, 1));
        Rev(B(62) + B(81) + W(1) + W(36002) + I(31) + I(40) + I(1) + B(0) + B(0));
        GameHost.Step(2);
        WithServer(cServer =>
        {
            GameObject oOwn = Click(CHouseForm.Instance.gameObject, "Btn_OwnFur").transform.Find("Form_OwnFur").gameObject;
            Assert.True(oOwn.activeSelf);
            GameObject oFloor = Find(tHouse.gameObject, "Floor/Floor_33,40");
            Assert.True(Drag(Find(oOwn, "Items/1"), oFloor));
            Assert.Equal(B(62) + B(70) + B(6) + B(33) + B(40), GameHost.ReadPacket(cServer));
            Rev(B(62) + B(70) + W(2) + W(36001) + I(33) + I(40) + I(1) + B(0) + B(0));
            Assert.Equal(36001, CUtensilManage.Instance.UtensilAry[2].ID);
            Assert.True(Drag(CUtensilManage.Instance.UtensilAry[1].gameObject, Find(tHouse.gameObject, "Floor/Floor_35,42")));
            Assert.StartsWith(B(62) + B(3) + W(1), GameHost.ReadPacket(cServer));    // the stove's index, x, y, layer, facing
            Rev(B(62) + B(3) + W(1) + W(36002) + I(35) + I(42) + I(1) + B(0) + B(0));
            Assert.Equal(35, CUtensilManage.Instance.UtensilAry[1].rdFur.X);
        });
    }

    [Fact]
    public void Views_GuildChestFromTheGuildForm_WeddingAskWithMyLeader_MarriageCardFromTheFriendsLove()
    {
        GameHost.EnterScene(1, 100, 100);
        // the chest's levels (87/148: 3 levels, 12 wins, me 12) then the guild (87/101): Btn_GuildChest
        Rev(B(87) + B(148) + B(3) + W(10) + W(30) + W(60) + I(12) + B(1) + I(C_Me) + W(12) + B(0) + B(0) + B(3) + B(20));
        Rev(GuildInfo("Owls", 0, 1, Member(C_Me, "Hero", 1), ""));
        Click(Open(UIHandle.UI_GuildForm), "Btn_GuildChest");
        Assert.Equal("Lv 1", Label(Open(UIHandle.UI_GuildChest), "Background/Label_Lv"));
        // Amy leads my team (15/7), then asks to marry me (45/1)
        RevOther(5000, "Amy");
        Rev(B(15) + B(7) + I(5000) + I(C_Me));
        Rev(B(45) + B(1) + I(5000));
        Assert.Equal("Amy", Label(Open(UIHandle.UI_WeddingForm), "BG/Label_PlayerName2"));
        // the spouse (45/3) and the friend list (14/6): her row's Btn_Love opens the marriage card
        Rev(B(45) + B(3) + I(5000) + B(2) + B(0) + B(0) + B(0) + B(1) + new string('\0', 12) + I(0) + I(0) + I(100) + W(50) + W(1) + W(1) + W(1) + W(1) + W(1)
            + B(10) + I(0) + B(0) + B(1) + W(1) + I(3) + "Amy" + I(0) + I(0) + B(0));
        Rev(B(14) + B(6) + Friend(5000, "Amy"));
        Click(Open(UIHandle.UI_FriendForm), "List_Button/Btn_FriendList_unselect");
        Click(UIHandle.UI_FriendForm.FShowObj, "Panel_FriendList/Grid_Friend/OneFriendInfo(Clone)/Btn_Love");
        Assert.Equal("Amy", Label(Open(UIHandle.UI_MarryCardForm), "Label_PlayerName2"));
    }

    [Fact]
    public void House_GadgetsOpenFromTheFurnituresUse_ThePledgeBoxShowsItsTwentyFiveCells()
    {
        EnterHouse();
        Assert.NotNull(UseFurniture(39056, UIHandle.UI_DoorplateForm).transform.Find("DoorplateWords"));
        Assert.NotNull(UseFurniture(39073, UIHandle.UI_BlackBoardForm).transform.Find("MessageContent/MessageLattice1"));
        Assert.NotNull(UseFurniture(39110, UIHandle.UI_PianoForm).transform.Find("Go_SetActive/Bg_WholeKeyBoard/Btn_do"));
        GameObject oPledge = UseFurniture(39015, UIHandle.PledgeBoxForm);
        Assert.True(Active(oPledge, "Storage_25"));
        Assert.Equal(25, Find(oPledge, "parent_Storages").transform.childCount);
    }
    #endregion
}
