using System;
using System.IO;
using Game.Logic;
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

    // The start's device stand-in fed lines as its standard input would be, run by the frame loop as the start runs it,
    // on the login page reached from the shipped content: Escape asks the quit question, show prints it, its cancel
    // closes it (its confirm button is then hidden), a missing object is told, and the confirm of a second ask quits
    // the game before the frame limit.
    [Fact]
    public void StartCommands_EscapeAsksTheQuitQuestionAndItsConfirmQuits()
    {
        GameHost.BootFromContent();
        StringWriter cOut = new StringWriter();
        CommandReader cDevice = new CommandReader(new StringReader("key Escape\nwait 1\nshow\nclick UI Root/Camera/Form_WarningMsg/Btn_Cancel\n"
            + "click UI Root/Camera/Form_WarningMsg/Btn_Confirm\nclick Nothing/There\nkey Escape\nwait 1\nclick UI Root/Camera/Form_WarningMsg/Btn_Confirm\n"), cOut);
        Engine.Run(100, cDevice.BetweenFrames);
        string strOut = cOut.ToString();
        Assert.Contains("> key Escape: pressed for one frame", strOut);
        Assert.Contains("\n    Form_WarningMsg\n      Background  sprite \"\"\n      Lab_Msg  label \"确定结束游戏?\"\n", strOut);
        Assert.Contains("> click UI Root/Camera/Form_WarningMsg/Btn_Confirm: not active", strOut);
        Assert.Contains("> click Nothing/There: no such object", strOut);
        Assert.EndsWith("Form_WarningMsg/Btn_Confirm: clicked" + Environment.NewLine, strOut);
        Assert.True(WL.GameClosed);
    }

    // The pre-game downloads from a copy of the content without Preload_UI.txt and with an empty Preload_Map.txt: the
    // failed text asks to retry, the retry takes it once it is there, and the empty map list ends the stage.
    [Fact]
    public void PreGameDownloads_AFailedPreloadTextAsksToRetry_AnEmptyPreloadMapFinishes()
    {
        string strContent = new Uri(GameHost.ContentUrl()).LocalPath, strDir = Path.Combine(Path.GetTempPath(), "content" + Guid.NewGuid().ToString("N"));
        try
        {
            foreach (string strFile in Directory.GetFiles(strContent, "*", SearchOption.AllDirectories))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(strDir, Path.GetRelativePath(strContent, strFile))));
                File.Copy(strFile, Path.Combine(strDir, Path.GetRelativePath(strContent, strFile)));
            }
            string strPreloadUI = Path.Combine(strDir, "PC", "Data", "Preload_UI.txt");
            File.Move(strPreloadUI, strPreloadUI + ".away");
            File.WriteAllText(Path.Combine(strDir, "PC", "Data", "Preload_Map.txt"), "");

            GameHost.BootFromContent("file://" + strDir + "/");
            Assert.True(UIHandle.WarningMsgForm.Visible);
            Assert.StartsWith("游戏资料载入失败", UIHandle.WarningMsgForm.FShowObj.transform.Find("Lab_Msg").GetComponent<UILabel>().text);
            Assert.False(UH_CBeforeGameStartDownloadsHandler.IsComplete);

            File.Move(strPreloadUI + ".away", strPreloadUI);
            Assert.True(UICamera.Click(UIHandle.WarningMsgForm.FShowObj.transform.Find("Btn_Confirm").gameObject));
            GameHost.StepUntil(() => UH_CBeforeGameStartDownloadsHandler.IsComplete);
            Assert.True(UH_CBeforeGameStartDownloadsHandler.IsComplete);
        }
        finally
        {
            Directory.Delete(strDir, true);
        }
    }
}
