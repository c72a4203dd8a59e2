using System;
using System.IO;
using Game.Data;
using Game.Type;
using Game.Type.Role;
using UnityEngine;
using Xunit;

/// <summary>
/// The game's own scene changes from a booted game: login → map, map → house, map → fight.
/// </summary>
public class SceneTests
{
    const ushort C_Scene = 10001;
    // a home (furniture system) scene number: 63501 ~ 65500
    const ushort C_Home = 63501;

    static GameObject Child(GameObject oParent, string strPath, params Type[] aryComps)
    {
        GameObject go = oParent;
        foreach (string strName in strPath.Split('/'))
        {
            Transform t = go.transform.Find(strName);
            if (t == null)
            {
                t = new GameObject(strName).transform;
                t.SetParent(go.transform, false);
            }
            go = t.gameObject;
        }
        foreach (Type tp in aryComps) go.AddComponent(tp);
        return go;
    }

    // The house a home map puts under the game root (downloaded content "House"): test data.
    static GameObject HousePrefab()
    {
        GameObject oRoot = Engine.CreatePrefab("House");
        Child(oRoot, "Floor/Floor", typeof(UISprite));
        Child(oRoot, "Floor/Sprite", typeof(UISprite));
        Child(oRoot, "Wall/Wall", typeof(UISprite));
        oRoot.AddComponent<CHouseManager>();
        return oRoot;
    }

    // The house form (Prefabs/Form_House): test data.
    static GameObject FormHousePrefab()
    {
        GameObject oRoot = Engine.CreatePrefab("Form_House");
        oRoot.AddComponent<UIPanel>();
        foreach (string strBtn in new[] { "Btn_OwnFur", "Btn_CompleteMake", "Btn_OpenComputerForm" })
        {
            Child(oRoot, strBtn, typeof(UISprite), typeof(UIButton));
        }
        oRoot.AddComponent<CHouseForm>();
        return oRoot;
    }

    /// <summary>
    /// Boots, creates the player the way login does, loads the scene table and points the downloads at a folder
    /// holding the player's map ground, then runs fAct with the error log captured; returns the log.
    /// </summary>
    static string InGameWithLog(Action<CGame> fAct)
    {
        TextWriter cOld = Console.Error;
        StringWriter cErr = new StringWriter();
        Console.SetError(cErr);
        string strDir = Path.Combine(Path.GetTempPath(), "scenetests-" + Guid.NewGuid().ToString("N"));
        try
        {
            CGame cGame = GameHost.Boot();
            cGame.HumManage.LoginCallCreatePlayer();
            WL.InGamePlayer.ID = 4711;
            WL.InGamePlayer.SceneNum = C_Scene;

            // the scene table, as DataMgrs loads the downloaded SceneData.dat (header record 4 unkeyed, then keyed records)
            Directory.CreateDirectory(Path.Combine(strDir, "PC", "Ground"));
            string strData = Path.Combine(strDir, "SceneData.dat");
            File.WriteAllBytes(strData, GameHost.SceneTable((4, "", ""), (C_Scene, "Town", "BGM0001"), (C_Home, "Home", "BGM0002")));
            Assert.True(DataMgrs.SceneData.LoadBundleData("SceneData.dat", GameHost.Fetch(strData).assetBundle));

            // the maps' ground files, 4 x 3 blocks all open
            File.WriteAllBytes(Path.Combine(strDir, "PC", "Ground", "Ground" + C_Scene + ".unity3d"), GameHost.GroundFile(C_Scene, new byte[4 + 1, 3 + 1]));
            File.WriteAllBytes(Path.Combine(strDir, "PC", "Ground", "Ground" + C_Home + ".unity3d"), GameHost.GroundFile(C_Home, new byte[4 + 1, 3 + 1]));
            cGame.DownloadManager.SetInUseUrlPath(true, "file://" + strDir + "/");
            cGame.DownloadManager.SetInUseUrlPath(false, "file://" + strDir + "/");
            fAct(cGame);
        }
        finally
        {
            Console.SetError(cOld);
            Directory.Delete(strDir, true);
        }
        return cErr.ToString();
    }

    static void AssertNoFault(string strLog)
    {
        Assert.DoesNotContain("[Exception]", strLog);
        Assert.DoesNotContain("[Error]", strLog);
    }

    [Fact]
    public void ChangePlayerGameScene_AfterLogin_WaitsForTheGroundThenLoadsTheMap()
    {
        string strLog = InGameWithLog(cGame =>
        {
            // a map whose ground the download server lacks: the change is dropped, the game stays at login
            WL.InGamePlayer.SceneNum = 10002;
            cGame.StartChangePlayerGameScene(E_ChangePlrSceneNeed.MapData);
            Assert.True(cGame.IsPreparingNextScene);
            GameHost.StepUntil(() => !cGame.IsPreparingNextScene, 3);
            Assert.Equal(("Login", E_GameScene.LoginScreen, false, false),
                (Application.loadedLevelName, cGame.CurrGameStatus.SceneStatus, cGame.InGame, cGame.IsPreparingNextScene));

            WL.InGamePlayer.SceneNum = C_Scene;
            cGame.StartChangePlayerGameScene(E_ChangePlrSceneNeed.MapData);
            GameHost.Step(1);
            Assert.Equal("Login", Application.loadedLevelName);   // not before the ground is in
            GameHost.StepUntil(() => cGame.InGame, 3);
            Assert.Equal("Map", Application.loadedLevelName);
            Assert.Equal((E_GameScene.GameScene, E_GameScene.LoginScreen, E_LoadingStatus.Complete),
                (cGame.CurrGameStatus.SceneStatus, cGame.CurrGameStatus.BeforeScene, cGame.CurrGameStatus.LoadingStatus));
            Assert.Same(cGame.MapManage, Game.Logic.NowScene.CurrMap);
            Assert.Same(cGame.MapManage.transform.Find("Role").GetComponent<CRoleAction>(), WL.InGamePlayer.Role);
            Assert.Equal(C_Scene, cGame.MapManage.CurrentGround.uNewID);
            // the same map again: its ground is already in and is handed on the next frame
            cGame.StartChangePlayerGameScene(E_ChangePlrSceneNeed.MapData);
            GameHost.StepUntil(() => cGame.CurrGameStatus.BeforeScene == E_GameScene.GameScene && cGame.InGame, 3);
            Assert.Equal((E_GameScene.GameScene, true), (cGame.CurrGameStatus.BeforeScene, cGame.InGame));
            GameHost.Step(5);
        });
        Assert.Contains("Ground10002", strLog);
        AssertNoFault(strLog);
    }


    static void ToMap(CGame cGame, ushort wScene)
    {
        WL.InGamePlayer.SceneNum = wScene;
        cGame.StartChangePlayerGameScene(E_ChangePlrSceneNeed.MapData);
        GameHost.StepUntil(() => cGame.InGame && Game.Logic.NowScene.CurrMap == cGame.MapManage, 3);
    }

    [Fact]
    public void ChangePlayerGameScene_ToAHomeMap_PutsTheHouseAndItsFormUp()
    {
        Resources.Register("Prefabs/House", HousePrefab());
        Resources.Register("Prefabs/Form_House", FormHousePrefab());
        try
        {
            string strLog = InGameWithLog(cGame =>
            {
                ToMap(cGame, C_Scene);
                Assert.Null(cGame.HouseManager);   // an ordinary map has no house

                CUtensilManage.Instance.HomeSceneSize = 1;   // the house's size, as the server tells it
                ToMap(cGame, C_Home);
                GameHost.StepUntil(() => CHouseForm.Instance != null, 3);
                Assert.Equal(("Map", E_GameScene.GameScene, E_GameScene.GameScene, true),
                    (Application.loadedLevelName, cGame.CurrGameStatus.SceneStatus, cGame.CurrGameStatus.BeforeScene, cGame.InGame));
                Assert.Same(WL.GameRootObj.transform, cGame.HouseManager.transform.parent);
                Assert.Same(CHouseManager.Instance, cGame.HouseManager);
                Assert.Same(WL.FormRoot.transform, CHouseForm.Instance.transform.parent);
                // the floor laid on the house's grid (cells 29..44 x 36..50 for size 1): (30, 40) is in, (10, 40) not
                Assert.True(cGame.HouseManager.HasGrid(new Vector3(520, -482)));
                Assert.False(cGame.HouseManager.HasGrid(new Vector3(-80, -182)));
            });
            AssertNoFault(strLog);
        }
        finally
        {
            Resources.Register("Prefabs/House", null);
            Resources.Register("Prefabs/Form_House", null);
        }
    }
}
