using Game.Type;
using Game.Type.Role;
using UnityEngine;
using Xunit;
using static GameHost;

/// <summary>
/// The game's own scene changes from a booted game with the shipped content: login → map, map → house, map → fight.
/// </summary>
public class SceneTests
{
    const ushort C_Town = 1;
    // a home (furniture system) scene number: 63501 ~ 65500
    const ushort C_Home = 63501;


    [Fact]
    public void ChangePlayerGameScene_AfterLogin_WaitsForTheGroundThenLoadsTheMap()
    {
        string strLog = GameHost.ErrorLog(() =>
        {
            CGame cGame = GameHost.BootFromContent();
            cGame.HumManage.LoginCallCreatePlayer();
            // 63/6 [ID][scene][x][y] into a map whose ground the download server lacks: the change is dropped, the game stays at login
            cGame.FConnect.RevPacket(GameHost.Packet(63, 6, 4711, (ushort)10002, (ushort)10, (ushort)10));
            Assert.True(cGame.IsPreparingNextScene);
            GameHost.StepUntil(() => !cGame.IsPreparingNextScene, 3);
            Assert.Equal(("Login", E_GameScene.LoginScreen, false, false),
                (Application.loadedLevelName, cGame.CurrGameStatus.SceneStatus, cGame.InGame, cGame.IsPreparingNextScene));

            cGame.FConnect.RevPacket(GameHost.Packet(63, 6, 4711, C_Town, (ushort)10, (ushort)10));
            GameHost.Step(1);
            Assert.Equal("Login", Application.loadedLevelName);   // not before the ground is in
            GameHost.StepUntil(() => cGame.InGame, 3);
            Assert.Equal("Map", Application.loadedLevelName);
            Assert.Equal((E_GameScene.GameScene, E_GameScene.LoginScreen, E_LoadingStatus.Complete),
                (cGame.CurrGameStatus.SceneStatus, cGame.CurrGameStatus.BeforeScene, cGame.CurrGameStatus.LoadingStatus));
            Assert.Same(cGame.MapManage, Game.Logic.NowScene.CurrMap);
            Assert.Same(cGame.MapManage.transform.Find("Role").GetComponent<CRoleAction>(), WL.InGamePlayer.Role);
            Assert.Equal(C_Town, cGame.MapManage.CurrentGround.uNewID);
            // the same map again (23/89 [scene][x][y]): its ground is already in and is handed on the next frame
            cGame.FConnect.RevPacket(GameHost.Packet(23, 89, C_Town, (ushort)30, (ushort)30));
            GameHost.StepUntil(() => cGame.CurrGameStatus.BeforeScene == E_GameScene.GameScene && cGame.InGame, 3);
            Assert.Equal((E_GameScene.GameScene, true), (cGame.CurrGameStatus.BeforeScene, cGame.InGame));
            GameHost.Step(5);
        });
        Assert.Contains("Ground10002", strLog);
        GameHost.AssertNoFault(strLog);
    }

    [Fact]
    public void ChangeScene_ToAHomeMap_PutsTheHouseAndItsFormUp()
    {
        GameHost.AssertNoFault(GameHost.ErrorLog(() =>
        {
            CGame cGame = GameHost.EnterScene(C_Town, 100, 100);
            Assert.Null(cGame.HouseManager);   // an ordinary map has no house

            // the house's owner and size (62/80 [owner][size]...), then the change into the house (23/89)
            cGame.FConnect.RevPacket(B(62) + B(80) + I(4711) + B(1) + W(0) + W(0) + W(0));
            cGame.FConnect.RevPacket(GameHost.Packet(23, 89, C_Home, (ushort)100, (ushort)100));
            GameHost.StepUntil(() => CHouseForm.Instance != null && cGame.InGame, 3);
            Assert.Equal(("Map", E_GameScene.GameScene, E_GameScene.GameScene, C_Home),
                (Application.loadedLevelName, cGame.CurrGameStatus.SceneStatus, cGame.CurrGameStatus.BeforeScene, cGame.MapManage.CurrentGround.uNewID));
            Assert.Same(WL.GameRootObj.transform, cGame.HouseManager.transform.parent);
            Assert.Same(CHouseManager.Instance, cGame.HouseManager);
            Assert.Same(WL.FormRoot.transform, CHouseForm.Instance.transform.parent);
            // the floor laid on the house's grid (cells 29..44 x 36..50 for size 1): (30, 40) is in, (10, 40) not
            Assert.True(cGame.HouseManager.HasGrid(new Vector3(520, -482)));
            Assert.False(cGame.HouseManager.HasGrid(new Vector3(-80, -182)));
        }));
    }

    [Fact]
    public void MapMusic_PlayedAgain_LeavesNoLoadingBar_SoAPressInTheHouseWalks()
    {
        GameHost.AssertNoFault(GameHost.ErrorLog(() =>
        {
            CGame cGame = GameHost.EnterScene(C_Town, 100, 100);
            GameHost.StepOnContent(() => cGame.AudioManage.CurrentBGM != "" && !cGame.NowLoadingPicMgr.IsShowing);
            // the town's music again, as on the return from a fight: its downloaded clip plays, nothing waits on it
            string strBGM = cGame.AudioManage.CurrentBGM;
            cGame.MapManage.PlaySceneBGM();
            GameHost.Step(5);
            Assert.Equal((strBGM, false), (cGame.AudioManage.CurrentBGM, cGame.NowLoadingPicMgr.IsShowing));

            // into the house (no music there): a press on its floor walks the role
            cGame.FConnect.RevPacket(B(62) + B(80) + I(4711) + B(1) + W(0) + W(0) + W(0));
            cGame.FConnect.RevPacket(GameHost.Packet(23, 89, C_Home, (ushort)580, (ushort)632));
            GameHost.StepUntil(() => CHouseForm.Instance != null && cGame.InGame, 3);
            Vector3 v3From = WL.InGamePlayer.Role.transform.localPosition;
            GameObject goGround = cGame.MapManage.transform.Find("Ground/0101").gameObject;
            Assert.True(UICamera.Click(goGround, goGround.transform.TransformPoint(new Vector3(640, -650))));
            GameHost.Step(120);
            Assert.NotEqual(v3From, WL.InGamePlayer.Role.transform.localPosition);
        }));
    }
}
