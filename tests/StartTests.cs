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
}
