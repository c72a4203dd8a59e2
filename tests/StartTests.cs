using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void Start_RunsCGameAndLoadsTheLoginSceneWithCUI_Login()
    {
        CGame cGame = GameHost.Boot();
        Assert.NotNull(cGame);
        Assert.Equal("Login", Application.loadedLevelName);
        Assert.Equal(Game.Type.E_GameScene.LoginScreen, cGame.CurrGameStatus.SceneStatus);
        Assert.NotNull(cGame.UILogin);
        Assert.True(cGame.UILogin.isActiveAndEnabled);
        // the managers that CGame.Start creates stand on the game object
        Assert.NotNull(cGame.HumManage);
        Assert.NotNull(cGame.FConnect);
        Assert.NotNull(Game.Data.DataMgrs.Handler);
    }

    // The start's device stand-in fed lines as its standard input would be, run by the frame loop as the start runs it:
    // Escape asks the quit question, show prints it, a click on its confirm button quits the game before the frame
    // limit; a hidden or missing object is told. The downloads wait on a server that never answers (no failure dialog).
    [Fact]
    public void StartCommands_EscapeAsksTheQuitQuestionAndItsConfirmQuits()
    {
        TcpListener cSilent = new TcpListener(IPAddress.Loopback, 0);
        cSilent.Start();
        Resources.Register("Prefabs/Form_WarningMsg", GameHost.WarningPrefab());
        StringWriter cOut = new StringWriter();
        try
        {
            CGame cGame = GameHost.Boot();
            cGame.DownloadManager.SetInUseUrlPath(true, "http://127.0.0.1:" + ((IPEndPoint)cSilent.LocalEndpoint).Port + "/");
            cGame.DownloadManager.SetInUseUrlPath(false, "http://127.0.0.1:" + ((IPEndPoint)cSilent.LocalEndpoint).Port + "/");
            CommandReader cDevice = new CommandReader(new StringReader("key Escape\nwait 1\nshow\nclick UI Root/UI_Login/Btn_OtherID\n"
                + "click Nothing/There\nclick UI Root/Camera/Form_WarningMsg/Btn_Confirm\n"), cOut);
            Engine.Run(100, cDevice.BetweenFrames);
        }
        finally
        {
            Resources.Register("Prefabs/Form_WarningMsg", null);
            cSilent.Stop();
        }
        string strOut = cOut.ToString();
        Assert.Contains("> key Escape: pressed for one frame", strOut);
        Assert.Contains("\n    Form_WarningMsg\n      Background  sprite \"\"\n      Lab_Msg  label \"确定结束游戏?\"\n", strOut);
        Assert.Contains("> click UI Root/UI_Login/Btn_OtherID: not active", strOut);
        Assert.Contains("> click Nothing/There: no such object", strOut);
        Assert.EndsWith("Form_WarningMsg/Btn_Confirm: clicked" + Environment.NewLine, strOut);
        Assert.True(WL.GameClosed);
    }
}
