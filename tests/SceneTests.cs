using Game.Type;
using Game.Type.Role;
using UnityEngine;
using Xunit;

/// <summary>
/// The game's own scene changes from a booted game with the shipped content: login → map, map → house, map → fight.
/// </summary>
public class SceneTests
{
    const ushort C_Town = 1;
    // a home (furniture system) scene number: 63501 ~ 65500
    const ushort C_Home = 63501;

    static string B(int i) => Game.Connect.CBaseConnect.ByteToChar((byte)i);
    static string W(int i) => Game.Connect.CBaseConnect.WordToChar((ushort)i);
    static string I(int i) => Game.Connect.CBaseConnect.IntToChar(i);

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
    public void FightPackets_LoadTheFightPlayARoundAndGoBackToTheMap()
    {
        GameHost.AssertNoFault(GameHost.ErrorLog(() =>
        {
            // the shipped skills and motions come with the pre-game downloads
            CGame cGame = GameHost.EnterScene(C_Town, 100, 100);
            // 11/1 the event fight starts: war type, kind, scene, 30 s, 2 fighters: the player at (1, 2), an NPC at (3, 2)
            string strFighter(int iCol, E_HumKind eKind, int iPID, int iNpc) => B(iCol) + B(2) + B((int)eKind) + I(iPID) + W(iNpc) + I(iPID) + I(100) + I(60) + W(10) + W(10) + B(1);
            cGame.FConnect.RevPacket(B(11) + B(1) + B((int)E_WarType.War_Event) + B((int)E_FWSType.FWS_Normal) + W(C_Town) + B(30) + B(2)
                + strFighter(1, E_HumKind.Player, WL.InGamePlayer.ID, 0) + strFighter(3, E_HumKind.MapNpc, 0, 1));
            Assert.True(WL.IsFighting);
            GameHost.StepUntil(() => cGame.CurrGameStatus.LoadingStatus == E_LoadingStatus.Complete, 3);
            Assert.Equal(("Fight", E_GameScene.Fight, false), (Application.loadedLevelName, cGame.CurrGameStatus.SceneStatus, cGame.InGame));
            // the NPC stands at column 3, row 2; the player (1, 2) is the first asked for an order
            Assert.NotNull(CFightUI.Instance.GetFighter(3, 2));
            Assert.True(CFightUI.Instance.IsSettingPlayerAtk);
            Assert.Equal(60, cGame.FightManage.GetFighterAttr(1, 2, E_AttrKind.Hp));

            // 41/1 the round: the NPC plays its skill 10001 on the player; 41/9 the fight ends once the round is played
            cGame.FConnect.RevPacket(B(41) + B(1) + B(3) + B(2) + W(10001) + B(1) + B(1) + B(2) + B(0) + B(0) + B(1) + B((int)E_AttrKind.Hp) + I(25) + B(1));
            Assert.Equal(1, cGame.FightManage.SkillCount);
            Assert.Equal(10001, CFightUI.Instance.GetFighter(3, 2).CurrentSkillID);
            GameHost.StepUntil(() => cGame.FightManage.SkillCount == 0);
            Assert.Equal((0, 0), (cGame.FightManage.SkillCount, (int)CFightUI.Instance.GetFighter(3, 2).CurrentSkillID));
            cGame.FConnect.RevPacket(B(41) + B(9) + B(1));
            GameHost.StepUntil(() => cGame.InGame, 3);
            Assert.Equal(("Map", E_GameScene.GameScene, E_GameScene.Fight, false), (Application.loadedLevelName, cGame.CurrGameStatus.SceneStatus, cGame.CurrGameStatus.BeforeScene, WL.IsFighting));
            Assert.Equal(C_Town, cGame.MapManage.CurrentGround.uNewID);
        }));
    }
}
