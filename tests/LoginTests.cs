/*
 * These tests drive the login screen end to end. Each test boots from the shipped content to the
 * login page, then either clicks through the UI or hands a packet to FConnect.RevPacket. It then
 * checks what reaches a local TCP socket or what changes in game state. ClearLoginPrefs runs at
 * the start of every test, so a saved login can't carry over from one test to the next. The tests
 * that open a listener on the fixed port stop it and disconnect in finally, so the next test can
 * bind the port again.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Game.Logic;
using UnityEngine;
using Xunit;

public class LoginTests
{
    // CUI_Login connects to the chosen game server on this port (fixed in the code, no setting points it).
    const int C_GSPort = 6414;

    /// <summary>
    /// Deletes the auto-login key, its "1"-suffixed twin and the last-IP key, then calls Save so
    /// that the next boot reads none of them.
    /// </summary>
    static void ClearLoginPrefs()
    {
        PlayerPrefs.DeleteKey(CUI_Login.C_AutoLoginKey);
        PlayerPrefs.DeleteKey(CUI_Login.C_AutoLoginKey + "1");
        PlayerPrefs.DeleteKey(CUI_Login.C_LastLoginIPKey);
        PlayerPrefs.Save();
    }

    // Boots into the Login scene and runs the pre-game downloads from the shipped content/ to the login page.
    static CUI_Login BootToLoginPage()
    {
        CGame cGame = GameHost.BootFromContent();
        // The test fails here unless the pre-game downloads have completed, because the login
        // buttons only work once those downloads have finished.
        Assert.True(UH_CBeforeGameStartDownloadsHandler.IsComplete);
        return cGame.UILogin;
    }

    static GameObject Btn(CUI_Login cLogin, string strName)
    {
        return cLogin.transform.Find(strName).gameObject;
    }

    /// <summary>
    /// Steps the game one frame at a time, for up to 30 frames, until the client's connection is
    /// pending, because the connect happens while the game advances. It then reads a single
    /// length-prefixed packet and returns its body without the header.
    /// </summary>
    static byte[] ReceivePacket(TcpListener cServer)
    {
        Socket cPeer = null;
        for (int i = 0; i < 30 && cPeer == null; i++)
        {
            GameHost.Step(1);
            if (cServer.Pending()) cPeer = cServer.AcceptSocket();
        }
        Assert.NotNull(cPeer);
        // Gives the game three more frames to write the packet after connecting, before the test
        // starts reading.
        GameHost.Step(3);
        // With a 2000 ms timeout, a packet that never arrives makes Receive throw instead of
        // blocking the test forever.
        cPeer.ReceiveTimeout = 2000;
        byte[] aryHead = Receive(cPeer, 2);
        // The header is a little-endian 16-bit body length. For example, head {0x12, 0x00} gives
        // 18 bytes, and {0x00, 0x01} gives 256.
        byte[] aryBody = Receive(cPeer, aryHead[0] | (aryHead[1] << 8));
        cPeer.Close();
        return aryBody;
    }

    [Fact]
    public void Login_TheDownloadedAccountForm_SendsTheTypedAccountToTheListedServer()
    {
        ClearLoginPrefs();
        // The listener must be started before the boot, so that it is already accepting when the
        // login button connects.
        TcpListener cServer = new TcpListener(IPAddress.Loopback, C_GSPort);
        cServer.Start();
        try
        {
            CUI_Login cLogin = BootToLoginPage();
            // the account form comes from the download of Form/Login/Form_IdPassword
            Assert.True(UICamera.Click(Btn(cLogin, "Btn_OtherID")));
            // The form only exists after its download has been applied, so the test steps frames
            // until it is present and active.
            GameHost.StepUntil(() => cLogin.transform.Find("Form_IdPassword") && cLogin.transform.Find("Form_IdPassword").gameObject.activeInHierarchy);
            Transform tForm = cLogin.transform.Find("Form_IdPassword");
            Assert.True(tForm && tForm.gameObject.activeInHierarchy);

            tForm.Find("Input_Account").GetComponent<UIInput>().value = "tester02";
            tForm.Find("Input_Password").GetComponent<UIInput>().value = "secret";
            Assert.True(UICamera.Click(tForm.Find("Btn_Login_L").gameObject));

            byte[] aryBody = ReceivePacket(cServer);
            // [main 63][kind 1][item data check][account length][account][password length][password]
            Assert.Equal(63, aryBody[0]);
            Assert.Equal(1, aryBody[1]);
            Assert.EndsWith("\u0008tester02\u0006secret", Encoding.Latin1.GetString(aryBody));
        }
        finally
        {
            cServer.Stop();
            WL.GameManager.FConnect.DoDisconnect();
            ClearLoginPrefs();
        }
    }

    [Fact]
    public void PlayNow_WithTheSavedLogin_ConnectsToTheListedServerAndSendsTheAccount()
    {
        ClearLoginPrefs();
        // the login saved by an earlier session: version 1; DB 1 (the local list's "1[Local]1"); account; password; side
        PlayerPrefs.SetString(CUI_Login.C_AutoLoginKey, "1;1;tester01;pw1234;Left");
        // DB 1 lists two game servers (127.0.0.1, 127.0.0.2) and the login picks one of them
        TcpListener cServer = new TcpListener(IPAddress.Any, C_GSPort);
        cServer.Start();
        try
        {
            CUI_Login cLogin = BootToLoginPage();
            Assert.True(UICamera.Click(Btn(cLogin, "Btn_PLAYimmediately")));

            byte[] aryBody = ReceivePacket(cServer);
            // [main 63][kind 1][item data check][account length][account][password length][password]
            Assert.Equal(63, aryBody[0]);
            Assert.Equal(1, aryBody[1]);
            string strBody = Encoding.Latin1.GetString(aryBody);
            Assert.EndsWith("\u0008tester01\u0006pw1234", strBody);
            // The address the login used is stored under the last-IP key. It has to be one of the
            // two servers that DB 1 lists.
            Assert.Contains(PlayerPrefs.GetString(CUI_Login.C_LastLoginIPKey), new[] { "127.0.0.1", "127.0.0.2" });
        }
        finally
        {
            cServer.Stop();
            WL.GameManager.FConnect.DoDisconnect();
            ClearLoginPrefs();
        }
    }

    [Fact]
    public void GetAccount_TheGrantedAccount_LogsInWithTheTemporaryPassword()
    {
        ClearLoginPrefs();
        BootToLoginPage();
        using (TcpClient cServer = GameHost.ConnectToLocalServer())
        {
            // 35/5 [result 1 = granted][account length][account]
            WL.GameManager.FConnect.RevPacket(GameHost.Packet(35, 5, (byte)1, (byte)7, "newacct"));
            // The granted account makes the client log in at once over the connection that is
            // already open, so the next packet on the server side is that login.
            string strSent = GameHost.ReadPacket(cServer);
            Assert.Equal((char)63 + "" + (char)1, strSent.Substring(0, 2));
            Assert.EndsWith("\u0007newacct\u000ATEMPPASSWD", strSent);
            WL.GameManager.FConnect.DoDisconnect();
        }
    }

    [Fact]
    public void EnterGame_TheServersEntryPacket_FillsThePlayerLoadsItsMapAndShowsTheMainForm()
    {
        ClearLoginPrefs();
        BootToLoginPage();
        CGame cGame = WL.GameManager;
        cGame.HumManage.LoginCallCreatePlayer();
        WL.InGamePlayer.Name = "Hero";

        // 63/6: [ID][scene][x][y]: the town, its ground and the main form from the shipped content
        cGame.FConnect.RevPacket(GameHost.Packet(63, 6, 4711, (ushort)1, (ushort)40, (ushort)50));
        GameHost.StepUntil(() => cGame.InGame && CMainForm.Instance && CMainForm.Instance.Visible, 3);

        Assert.Equal(("Map", 4711, (ushort)1, (ushort)1), (Application.loadedLevelName, WL.InGamePlayer.ID, WL.InGamePlayer.SceneNum, cGame.MapManage.CurrentGround.uNewID));
        // The packet's y is negated when it becomes the role's local position: y 50 ends up as
        // -50, while x 40 stays 40.
        Assert.Equal(new Vector3(40, -50, 0), WL.InGamePlayer.Role.transform.localPosition);
        GameObject oMain = CMainForm.Instance.FShowObj;
        Assert.Equal("Hero", oMain.transform.Find("Player/Lab_Name").GetComponent<UILabel>().text);
        // After the main form is shown, its system button is the same UIButton that the system
        // form keeps as its opener.
        Assert.Same(oMain.transform.Find("Buttons/Btn_System").GetComponent<UIButton>(), UIHandle.UI_SystemForm.BtnOpenThisForm);
        ClearLoginPrefs();
    }

    [Fact]
    public void PlayNow_WithNoServerListening_ShowsTheWarningWithoutAnException()
    {
        ClearLoginPrefs();
        // Console.Error is swapped for a StringWriter so the test can check that nothing tagged
        // "[Exception]" gets logged. The finally block puts the original writer back.
        TextWriter cOldErr = Console.Error;
        StringWriter cErr = new StringWriter();
        Console.SetError(cErr);
        try
        {
            CUI_Login cLogin = BootToLoginPage();
            Assert.True(UICamera.Click(Btn(cLogin, "Btn_PLAYimmediately")));
            GameHost.Step(2);

            // A failed connect has to clear the connecting flag, otherwise later presses of the
            // button would find a connection still pending.
            Assert.False(WL.GameManager.FConnect.IsConnecting);
            Assert.True(UIHandle.WarningMsgForm.Visible);
            Assert.Equal("无法与Server取得连系", UIHandle.WarningMsgForm.FShowObj.transform.Find("Lab_Msg").GetComponent<UILabel>().text);

            // confirming (already on the login screen) closes it and shows the login page again
            Assert.True(UICamera.Click(UIHandle.WarningMsgForm.FShowObj.transform.Find("Btn_Confirm").gameObject));
            GameHost.Step(3);
            Assert.False(UIHandle.WarningMsgForm.Visible);
            Assert.True(Btn(cLogin, "Btn_PLAYimmediately").activeInHierarchy);
            Assert.DoesNotContain("[Exception]", cErr.ToString());
        }
        finally
        {
            Console.SetError(cOldErr);
            ClearLoginPrefs();
        }
    }

    /// <summary>
    /// Loops until iLen bytes have arrived, because one Receive call can return fewer bytes than
    /// asked for. A return of 0 means the peer has closed, so the test fails.
    /// </summary>
    static byte[] Receive(Socket cPeer, int iLen)
    {
        byte[] ary = new byte[iLen];
        int iGot = 0;
        while (iGot < iLen)
        {
            int n = cPeer.Receive(ary, iGot, iLen - iGot, SocketFlags.None);
            Assert.True(n > 0);
            iGot += n;
        }
        return ary;
    }
}
