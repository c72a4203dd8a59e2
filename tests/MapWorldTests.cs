using System.Net;
using System.Net.Sockets;
using Game.Logic;
using UnityEngine;
using Xunit;
using static GameHost;

/// <summary>
/// Login answers and the map's world through CConnect's dispatch, with the views and data shipped in content/.
/// </summary>
public class MapWorldTests
{
    static CGame BootToLoginWithHero()
    {
        CGame cGame = GameHost.BootFromContent();
        // The character list packet needs the downloaded views, so the boot must have finished its
        // pre-game downloads first.
        Assert.True(UH_CBeforeGameStartDownloadsHandler.IsComplete);
        // 63/2: the character list, one character on the left
        cGame.FConnect.RevPacket(GameHost.Packet(63, 2, (byte)1, (byte)4, "Hero", (byte)10, (byte)1, 500, 480, 100, 90, 1234, 5000,
            (byte)1, (byte)1, (byte)0, (byte)0, 0, 0, (byte)0, (byte)1, (ushort)0, (ushort)0, (ushort)0, (ushort)0, (ushort)0, (ushort)0));
        // Waits on the left side's delete button because it only exists once the 63/2 character
        // has been put on the left, and the first test clicks it.
        GameHost.StepUntil(() => cGame.UILogin.transform.Find("Form_CharacterSelect/Select_L/Btn_DeleteChara1"), 3);
        return cGame;
    }

    // Enters the town (scene 1) with the server's entry packet, after the server data that lets others be shown (63/7).
    static CGame EnterTown(ushort wX = 300, ushort wY = 200)
    {
        CGame cGame = BootToLoginWithHero();
        // Creates the in-game player before the entry packets; 63/6 then places it in scene 1 at
        // (wX, wY).
        cGame.HumManage.LoginCallCreatePlayer();
        cGame.FConnect.RevPacket(GameHost.Packet(63, 7, (ushort)101, (byte)1, "S1"));
        cGame.FConnect.RevPacket(GameHost.Packet(63, 6, 4711, (ushort)1, wX, wY));
        // Returns only once the main form is visible, so the callers can click its buttons
        // straight away.
        GameHost.StepUntil(() => cGame.InGame && CMainForm.Instance && CMainForm.Instance.Visible, 3);
        return cGame;
    }

    static void Click(Transform tRoot, string strPath)
    {
        // Asserting the click result names the path that failed, instead of failing later on a
        // missing view.
        Assert.True(UICamera.Click(tRoot.Find(strPath).gameObject), strPath);
        GameHost.StepUntil(() => false, 0);
    }

    [Fact]
    public void Characters_TheServersAnswers_RefuseTheLoginCreateAndDelete()
    {
        CGame cGame = BootToLoginWithHero();
        Transform tLogin = cGame.UILogin.transform;
        // The game's outgoing packets are read from this end; each ReadPacket below takes the next
        // one in order.
        using (TcpClient cServer = GameHost.ConnectToLocalServer())
        {
            // delete: the password form's OK sends 63/5 [side][password]; 63/5 [side] empties that side
            Click(tLogin, "Form_CharacterSelect/Select_L/Btn_DeleteChara1");
            Click(tLogin, "Form_InputPw_2/Btn_InputPw2_Ok");
            // '?' is 63, then 5 and side 1, as in the 63/5 [side][password] layout above.
            Assert.Equal("?\u0005\u0001\u0000", GameHost.ReadPacket(cServer));
            cGame.FConnect.RevPacket(GameHost.Packet(63, 5, (byte)1));
            GameHost.StepUntil(() => tLogin.Find("Form_CharacterSelect/Select_Empty_L/Btn_CreateChara1") && tLogin.Find("Form_CharacterSelect/Select_Empty_L").gameObject.activeInHierarchy, 2);
            // The emptied side swaps the filled left view for its empty one, so both checks are
            // needed.
            Assert.False(tLogin.Find("Form_CharacterSelect/Select_L").gameObject.activeInHierarchy);

            // create: 9/2 (the name is free) opens the second step, 9/1 is the new character list
            cGame.FConnect.RevPacket(GameHost.Packet(9, 2));
            GameHost.StepUntil(() => tLogin.Find("Form_CreateRole/STEP_2") && tLogin.Find("Form_CreateRole/STEP_2").gameObject.activeInHierarchy, 2);
            Assert.True(tLogin.Find("Form_CreateRole/STEP_2").gameObject.activeInHierarchy);
            // Side byte 2 puts "Ann" on the right, which is what the assert below reads.
            cGame.FConnect.RevPacket(GameHost.Packet(9, 1, (byte)2, (byte)3, "Ann", (byte)1, (byte)2, 100, 100, 50, 50, 0, 0,
                (byte)0, (byte)1, (byte)0, (byte)0, 0, 0, (byte)0, (byte)1, (ushort)0, (ushort)0, (ushort)0, (ushort)0, (ushort)0, (ushort)0));
            GameHost.StepUntil(() => tLogin.Find("Form_CharacterSelect").gameObject.activeInHierarchy, 2);
            Assert.Equal("Ann", tLogin.Find("Form_CharacterSelect/Select_R/Name").GetComponent<UILabel>().text);

            // a refused login (63/1): the warning, and the login page again on confirming
            cGame.FConnect.RevPacket(GameHost.Packet(63, 1));
            GameHost.Step(3);
            Assert.EndsWith("此帐号尚未申请注册", UIHandle.WarningMsgForm.FShowObj.transform.Find("Lab_Msg").GetComponent<UILabel>().text);
            // Disconnecting before the using block disposes the client.
            cGame.FConnect.DoDisconnect();
        }
    }

    [Fact]
    public void Town_NpcsOtherPlayersFollowersAndGroundThings_AreDrawnFromTheirPackets()
    {
        CGame cGame = EnterTown();
        Transform tMap = cGame.MapManage.transform;
        // the NPCs of Event.emg, each from the Npc view
        Assert.NotNull(tMap.Find("MapNPC_2_102/Body").GetComponent<UISprite>());
        // 12/7 another player: [ID][name][scene][x][y][sex][hair][two palette ints][six equipment words]
        cGame.FConnect.RevPacket(GameHost.Packet(12, 7, 5000, (byte)3, "Bob", (ushort)1, (ushort)100, (ushort)150, (byte)1, (byte)0, 0, 0,
            (ushort)10002, (ushort)0, (ushort)0, (ushort)0, (ushort)0, (ushort)0));
        // 12/12 the followers he brings: [player][slot][NPC][riding][kind][name]
        cGame.FConnect.RevPacket(GameHost.Packet(12, 12, 5000, (byte)1, 401, (byte)0, (byte)0, (byte)5, "Puppy"));
        // 12/3 a thing thrown on the ground: [item][x][y][offset]
        cGame.FConnect.RevPacket(GameHost.Packet(12, 3, (ushort)20001, (ushort)250, (ushort)180, 0));
        GameHost.Step(3);

        Transform tBob = tMap.Find("OtherPlayer_5000");
        // Map Y is negative downwards, so the packet's (100, 150) becomes (100, -150).
        Assert.Equal(new Vector3(100, -150, 0), tBob.localPosition);
        // Npc[1] is the follower in slot 1 from the 12/12 slot byte, with NPC 401 and name
        // "Puppy".
        Assert.Equal(("Bob", 401, "Puppy"), (cGame.HumManage.OtherPlayers[5000].Name, (int)cGame.HumManage.OtherPlayers[5000].Npc[1].ID, cGame.HumManage.OtherPlayers[5000].Npc[1].Name));
        // The thrown item's (250, 180) becomes (250, -180), the same flip as for players.
        Assert.Equal(new Vector3(250, -180, 0), tMap.Find("Goods").GetChild(1).localPosition);
    }

    [Fact]
    public void SystemForm_ExitAsksToQuitAndLogOutReturnsToTheLoginPage()
    {
        CGame cGame = EnterTown();
        Click(CMainForm.Instance.FShowObj.transform, "Buttons/Btn_System");
        GameHost.StepUntil(() => UIHandle.UI_SystemForm.Visible, 2);
        Transform tSystem = UIHandle.UI_SystemForm.FShowObj.transform;
        // Looks the warning form's transform up at each use rather than keeping it from one
        // moment.
        Transform tWarning() => UIHandle.WarningMsgForm.FShowObj.transform;

        Click(tSystem, "Btn_Exit");
        GameHost.StepUntil(() => UIHandle.WarningMsgForm.Visible, 2);
        Assert.Equal("确定结束游戏?", tWarning().Find("Lab_Msg").GetComponent<UILabel>().text);
        // Cancel must keep the game running, since the log-out below starts from the same system
        // form.
        Click(tWarning(), "Btn_Cancel");

        Click(tSystem, "Btn_LogOut");
        // No wait is made here: the log-out confirmation is read right after the click's step.
        Assert.Equal("确定要登出游戏?", tWarning().Find("Lab_Msg").GetComponent<UILabel>().text);
        Click(tWarning(), "Btn_Confirm");
        // "Login" is the scene name for the login status, and the login UI must exist too before
        // the test goes on.
        GameHost.StepUntil(() => Application.loadedLevelName == "Login" && cGame.UILogin, 3);
        Assert.Equal("Login", Application.loadedLevelName);
    }

    [Fact]
    public void SystemForm_ChangeServer_ReconnectsToTheChosenServersListedAddressAndLogsInThere()
    {
        // the login connects to port 6414 (fixed in the code) of a listed address: the login page's DB 2 has 127.0.0.1,
        // DB 1 (server ID 101: DB 1's first server) has GS2 on 127.0.0.2
        TcpListener cListener = new TcpListener(IPAddress.Any, 6414);
        // Started before the boot so that the login's fixed-port connection lands on this
        // listener.
        cListener.Start();
        try
        {
            CGame cGame = GameHost.BootFromContent();
            Transform tLogin = cGame.UILogin.transform;
            Click(tLogin, "Btn_OtherID");
            GameHost.StepUntil(() => tLogin.Find("Form_IdPassword"), 2);
            tLogin.Find("Form_IdPassword/Input_Account").GetComponent<UIInput>().value = "tester02";
            tLogin.Find("Form_IdPassword/Input_Password").GetComponent<UIInput>().value = "secret";
            Click(tLogin, "Form_IdPassword/Btn_Login_L");
            // Blocks until the login click above opens the game's first connection.
            TcpClient cGS1 = cListener.AcceptTcpClient();
            // '?' then 1: the login request 63/1.
            Assert.StartsWith("?\u0001", GameHost.ReadPacket(cGS1));
            cGame.FConnect.RevPacket(GameHost.Packet(63, 2, (byte)1, (byte)4, "Hero", (byte)10, (byte)1, 500, 480, 100, 90, 1234, 5000,
                (byte)1, (byte)1, (byte)0, (byte)0, 0, 0, (byte)0, (byte)1, (ushort)0, (ushort)0, (ushort)0, (ushort)0, (ushort)0, (ushort)0));
            GameHost.StepUntil(() => tLogin.Find("Form_CharacterSelect/Select_L/Btn_Login1"), 3);
            Click(tLogin, "Form_CharacterSelect/Select_L/Btn_Login1");
            cGame.FConnect.RevPacket(GameHost.Packet(63, 7, (ushort)101, (byte)1, "S1"));
            cGame.FConnect.RevPacket(GameHost.Packet(63, 6, 4711, (ushort)1, (ushort)300, (ushort)200));
            GameHost.StepUntil(() => cGame.InGame && CMainForm.Instance && CMainForm.Instance.Visible, 3);

            Click(CMainForm.Instance.FShowObj.transform, "Buttons/Btn_System");
            GameHost.StepUntil(() => UIHandle.UI_SystemForm.Visible, 2);
            Transform tSystem = UIHandle.UI_SystemForm.FShowObj.transform;
            Click(tSystem, "Btn_ChangeServer");
            // Row 1 of the server grid lists GS2, the entry the auto-login must reach.
            Assert.Equal("Local-GS2", tSystem.Find("ChangeServer/Scroll View/Grid/1/Lable_Server").GetComponent<UILabel>().text);
            Click(tSystem, "ChangeServer/Scroll View/Grid/1");
            Click(tSystem, "ChangeServer/Btn_OK");

            // back on the login page, the auto-login connects to GS2's address and sends the saved account (63/1)
            GameHost.StepUntil(() => cListener.Pending());
            // The second connection, opened after the change of server.
            TcpClient cGS2 = cListener.AcceptTcpClient();
            // A read that gets nothing now fails after 3000 ms instead of blocking the test
            // forever.
            cGS2.ReceiveTimeout = 3000;
            // The listener binds every address, so the accepted socket's local address shows which
            // listed address the game dialled: GS2's 127.0.0.2.
            Assert.Equal(IPAddress.Parse("127.0.0.2"), ((IPEndPoint)cGS2.Client.LocalEndPoint).Address);
            // Each string is sent after its length: 8 for "tester02", 6 for "secret".
            Assert.EndsWith("\u0008tester02\u0006secret", GameHost.ReadPacket(cGS2));
            // 63/2 the character list: the auto-login picks the saved side again (63/2 [left])
            cGame.FConnect.RevPacket(GameHost.Packet(63, 2, (byte)1, (byte)4, "Hero", (byte)10, (byte)1, 500, 480, 100, 90, 1234, 5000,
                (byte)1, (byte)1, (byte)0, (byte)0, 0, 0, (byte)0, (byte)1, (ushort)0, (ushort)0, (ushort)0, (ushort)0, (ushort)0, (ushort)0));
            // Waits up to one second for the auto-login's side choice to arrive.
            GameHost.StepUntil(() => cGS2.Available > 0, 1);
            // 63/2 with side 1, the left side saved by the first login.
            Assert.Equal("?\u0002\u0001", GameHost.ReadPacket(cGS2));
            cGame.FConnect.DoDisconnect();
            cGS1.Close();
            cGS2.Close();
        }
        finally
        {
            // Cleared even when an assert fails, so a later test neither finds the port taken nor
            // auto-logs in with these saved keys.
            cListener.Stop();
            PlayerPrefs.DeleteKey(CUI_Login.C_AutoLoginKey);
            PlayerPrefs.DeleteKey(CUI_Login.C_AutoLoginKey + "2");
            PlayerPrefs.DeleteKey(CUI_Login.C_LastLoginIPKey);
            PlayerPrefs.Save();
        }
    }

    [Fact]
    public void Gps_LocateRecordsTheAnsweredPointAndDeliverMovesThere()
    {
        CGame cGame = EnterTown();
        using (TcpClient cServer = GameHost.ConnectToLocalServer())
        {
            // Opened directly rather than from a button of the main form.
            UIHandle.GPSForm.TriggerAppear();
            GameHost.StepUntil(() => UIHandle.GPSForm.Visible, 2);
            Transform tGps = UIHandle.GPSForm.FShowObj.transform;
            Click(tGps, "Btn_Locate");
            Click(UIHandle.WarningMsgForm.FShowObj.transform, "Btn_Confirm");
            // 'J' is 74: the locate request 74/1.
            Assert.StartsWith("J\u0001", GameHost.ReadPacket(cServer));
            // 74/1 [point][scene][x][y]
            cGame.FConnect.RevPacket(GameHost.Packet(74, 1, (byte)1, (ushort)2, (ushort)30, (ushort)40));
            GameHost.Step(2);
            // The 74/1 x and y, 30 and 40, are shown on the form.
            Assert.Equal(("X：30", "Y：40"), (tGps.Find("Label_X_Point").GetComponent<UILabel>().text, tGps.Find("Label_Y_Point").GetComponent<UILabel>().text));
            // 74/2 [scene][x][y]: the move to the located point
            cGame.FConnect.RevPacket(GameHost.Packet(74, 2, (ushort)2, (ushort)30, (ushort)40));
            // Waits for the ground of scene 2 to load after 74/2; MapManage may be replaced during
            // the move, hence the null checks.
            GameHost.StepUntil(() => cGame.MapManage && cGame.MapManage.CurrentGround != null && cGame.MapManage.CurrentGround.uNewID == 2, 3);
            Assert.Equal((ushort)2, WL.InGamePlayer.SceneNum);
            cGame.FConnect.DoDisconnect();
        }
    }

    [Fact]
    public void HotKey_ATeleportItemUsedOnTheRole_OpensTheTeleportFormWhosePointSends23_89_AndItsAnswerMovesThere()
    {
        CGame cGame = EnterTown(100, 200);
        Transform tMap = cGame.MapManage.transform;
        using (TcpClient cServer = GameHost.ConnectToLocalServer())
        {
            // 156/242: the Mini Transfer put in bag slot 1; the hot key bar of the map holds it in slot 1
            cGame.FConnect.RevPacket(GameHost.Packet(156, 242, (byte)1, (ushort)34163, (byte)1, (byte)0, (byte)0, (byte)0, 0, (ushort)0, (ushort)0, 0, 0,
                (byte)0, (byte)0, (ushort)0, (ushort)0, (byte)0, (byte)0, (byte)0));
            // Placing the item in hot key slot 1 is asserted, so a failure shows here rather than
            // as a missing form later.
            Assert.True(UIHandle.UI_HotKeyForm.SetHotKey(Game.Type.E_HotKeyKind.HotKey_Item, 34163, 1));
            Click(UIHandle.UI_HotKeyForm.FShowObj.transform, "HotKey1");
            // With the hot key armed, a click on the role uses the item on it, which opens the
            // teleport form.
            Click(tMap, "Role");
            GameHost.StepUntil(() => UIHandle.TransferForm.Visible, 2);
            Transform tTeleport = UIHandle.TransferForm.FShowObj.transform;
            Assert.Equal("Field", tTeleport.Find("ScrollView_Transfer/Grid_BtnList/parent_Transfer02/Btn_complete/Label_location").GetComponent<UILabel>().text);
            Click(tTeleport, "ScrollView_Transfer/Grid_BtnList/parent_Transfer02");
            Click(UIHandle.WarningMsgForm.FShowObj.transform, "Btn_Confirm");
            // 23/89 [point][tool slot][tool kind 1, the Mini Transfer]
            Assert.Equal("\u0017Y\u0002\u0001\u0001", GameHost.ReadPacket(cServer));
            // 23/89 moves the role to scene 2 at (30, 150).
            cGame.FConnect.RevPacket(GameHost.Packet(23, 89, (ushort)2, (ushort)30, (ushort)150));
            GameHost.StepUntil(() => cGame.MapManage && cGame.MapManage.CurrentGround != null && cGame.MapManage.CurrentGround.uNewID == 2, 3);
            // Shown at (30, -150), with map Y negative downwards.
            Assert.Equal(new Vector3(30, -150, 0), cGame.MapManage.transform.Find("Role").localPosition);
            cGame.FConnect.DoDisconnect();
        }
    }

    [Fact]
    public void Transportation_ClickingYourRoleWhileRidingTheSubmarine_OpensItsDestinations_142SendsTheChoiceAndItsAnswerMoves()
    {
        const ushort C_Submarine = 48017;   // a transmit tool (gGameRuleFunc.IsTransmiTool) and a sea vehicle
        // on the field's shore, one step from its pond; 156/242 puts the submarine in bag slot 5
        CGame cGame = GameHost.EnterScene(2, 139, 130);
        // EnterScene, like EnterTown, places the role; scene 2 is the field, at (139, 130).
        Transform tMap = cGame.MapManage.transform;
        cGame.FConnect.RevPacket(GameHost.Packet(156, 242, (byte)5, C_Submarine, (byte)1, (byte)0, (byte)0, (byte)0, 0, (ushort)0, (ushort)0, 0, 0,
            (byte)0, (byte)0, (ushort)0, (ushort)0, (byte)0, (byte)0, (byte)0));
        using (TcpClient cServer = GameHost.ConnectToLocalServer())
        {
            // a click on the sea throws it (156/12 [slot][item]); the server's 156/12 [slot][player][item][x][y] has it used
            // (156/14 [slot][item]); its 156/14 [slot][player][item] puts the player on it
            Assert.True(UICamera.Click(tMap.Find("Ground/0101").gameObject, tMap.TransformVector(new Vector3(155, -130))));
            Assert.Equal("\u009c\u000c\u0005" + W(C_Submarine), GameHost.ReadPacket(cServer));
            cGame.FConnect.RevPacket(GameHost.Packet(156, 12, (byte)5, 4711, C_Submarine, 0, 0));
            // The server's 156/12 answer makes the game send the use request, 156/14, for the same
            // slot and item.
            Assert.Equal("\u009c\u000e\u0005" + W(C_Submarine), GameHost.ReadPacket(cServer));
            cGame.FConnect.RevPacket(GameHost.Packet(156, 14, (byte)5, 4711, C_Submarine));
            // After 156/14 the player rides the submarine, which the role click below depends on.
            Assert.Equal(C_Submarine, WL.InGamePlayer.TrafficID);

            Click(tMap, "Role");
            GameHost.StepUntil(() => UIHandle.UI_TransportationForm.Visible, 2);
            Transform tForm = UIHandle.UI_TransportationForm.FShowObj.transform;
            // The form's title names the vehicle being ridden.
            Assert.Equal("Submarine", tForm.Find("Label_title").GetComponent<UILabel>().text);
            // on land the submarine's second destination (the land) is refused; the first (the sea bottom) sends 142 [destination]
            Assert.True(UICamera.Click(tForm.Find("List/Grid_Info/2").gameObject));
            Assert.True(UICamera.Click(tForm.Find("Btn_TransTo").gameObject));
            Assert.True(UICamera.Click(tForm.Find("List/Grid_Info/1").gameObject));
            Assert.True(UICamera.Click(tForm.Find("Btn_TransTo").gameObject));
            Assert.Equal("\u008e\u0001", GameHost.ReadPacket(cServer));
            // 142 [scene][x][y]: the move
            cGame.FConnect.RevPacket("\u008e" + W(1) + W(100) + W(200));
            // The 142 answer names scene 1, so the test waits for that ground's load.
            GameHost.StepUntil(() => cGame.MapManage && cGame.MapManage.CurrentGround != null && cGame.MapManage.CurrentGround.uNewID == 1, 3);
            Assert.Equal(((ushort)1, (ushort)1), (WL.InGamePlayer.SceneNum, cGame.MapManage.CurrentGround.uNewID));
            cGame.FConnect.DoDisconnect();
        }
    }
}
