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
