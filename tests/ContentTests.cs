/*
 * Loads the data, ground and art files shipped under content/ through the game's own managers and
 * checks known values read back. LoadShipped fetches a manager's bundle as PC/Data/<name>.unity3d
 * from the content URL and hands it to LoadBundleData, whose result is asserted before any row is
 * read. The tests also enter scene 1 with both download paths on content/, load two grounds from
 * their bytes, and drive the atlas and music loaders inside a captured error log.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Game.Data;
using Game.Type;
using UnityEngine;
using Xunit;

/// <summary>
/// The data files that ship in content/ (what the download server serves): the game's own readers load them.
/// </summary>
public class ContentTests
{
    [Fact]
    public void ShippedDataFiles_LoadThroughTheirManagers_AndTheTownIsEnteredWithItsEvents()
    {
        CGame cGame = GameHost.Boot();
        string strUrl = GameHost.ContentUrl();
        // The manager's file name is the assert message, so a table that fails to load is named in
        // the failure.
        foreach (CDataBehaviour cMgr in new CDataBehaviour[] { DataMgrs.SceneData, DataMgrs.EveData, DataMgrs.ItemData,
            DataMgrs.Compound2Data, DataMgrs.TalkData, DataMgrs.MarkData, DataMgrs.NpcData, DataMgrs.FormulaData })
        {
            // as DataMgrs.DoLoadFromDownload does with the download of <url>PC/Data/<name>.unity3d
            Assert.True(LoadShipped(cMgr), cMgr.DataFileName);
        }
        // Each tuple gathers several reads so one mismatch shows all of them; the values are read
        // from the tables just loaded.
        Assert.Equal(("Town", "Field", E_LandType.InRoom), (DataMgrs.SceneData.GetName(1), DataMgrs.SceneData.GetName(2), DataMgrs.SceneData.GetLandType(63501)));
        Assert.Equal(("GPS", 39, 2), (DataMgrs.ItemData.GetName(34006), (int)DataMgrs.ItemData.GetKind(35001), (int)DataMgrs.ItemData.IsEggItem(34194)));
        Assert.Equal((20002, 36002), (DataMgrs.Compound2Data.FindOne(20003).StuffAry[1].StuffId, DataMgrs.Compound2Data.GetMachineId(20003)));
        Assert.Equal("Welcome to Town, traveller!", DataMgrs.TalkData.GetTalkMemo(1));
        Assert.Equal("Visit the field.", DataMgrs.MarkData.GetMarkStepDesc(1, 2));
        Assert.Equal(("Elder", 100), (DataMgrs.NpcData.GetName(102), DataMgrs.FormulaData.Current.aBaseHp));

        // the town entered as after login: its ground downloaded from content/, its events read from Event.emg
        cGame.HumManage.LoginCallCreatePlayer();
        // WL.InGamePlayer exists only after LoginCallCreatePlayer, and its id, scene and
        // destination are set before the scene change starts.
        WL.InGamePlayer.ID = 4711;
        WL.InGamePlayer.SceneNum = 1;
        WL.InGamePlayer.DestX = 60;
        WL.InGamePlayer.DestY = 60;
        // Both path kinds point at content/, so the ground fetched during the scene change comes
        // from the shipped files.
        cGame.DownloadManager.SetInUseUrlPath(true, strUrl);
        cGame.DownloadManager.SetInUseUrlPath(false, strUrl);
        cGame.StartChangePlayerGameScene(E_ChangePlrSceneNeed.MapData);
        // Frames are stepped until the game is in play on MapManage; the ground and event counts
        // are read only after that.
        GameHost.StepUntil(() => cGame.InGame && Game.Logic.NowScene.CurrMap == cGame.MapManage, 3);
        Assert.Equal((20, 15, 1), (cGame.MapManage.CurrentGround.uBlockArrayWidth, cGame.MapManage.CurrentGround.uBlockArrayHeight, (int)cGame.MapManage.CurrentGround.arybyTempBlock[5, 3]));
        Assert.Equal((3, 1), (cGame.EventManage.NPCCount, (int)cGame.EventManage.DoorCount));

        foreach (ushort wScene in new ushort[] { 2, 63501 })
        {
            // A new component each time, so IsCompleteLoaded can't carry over from the previous
            // ground.
            COneGroundData cGround = new GameObject().AddComponent<COneGroundData>();
            byte[] ary = GameHost.Fetch(strUrl + "PC/Ground/Ground" + wScene + ".unity3d").bytes;
            cGround.LoadGround(ary, ary.Length);
            // uNewID must equal the number in the file name, tying each file to its scene.
            Assert.True(cGround.IsCompleteLoaded && cGround.uNewID == wScene);
        }
    }

    [Fact]
    public void MissingArt_ShipsAsBlankPlaceholders_ThatTheirLoadersTake()
    {
        CGame cGame = GameHost.BootFromContent();
        string strZeros = new string('0', 36);
        // Entries with an underscore split into a role number and a palette part; plain numbers
        // have no palette.
        string[] aryRoles = { "1_" + strZeros, "2_" + strZeros, "3_" + strZeros, "4_" + strZeros, "5_" + strZeros, "1", "2", "2000", "2100", "3000", "3100" };
        List<UISprite> listSp = new List<UISprite>();
        string strLog = GameHost.ErrorLog(() =>
        {
            // item icons through the atlas manager, the roles' (number[_palette]) through the role loader, the music through the audio manager
            for (ushort w = 0; w < 2; w++) cGame.AtlasManager.GetAtlas_Item(Sprite(listSp), w);
            foreach (string strRole in aryRoles)
            {
                string[] ary = strRole.Split('_');
                // The part before the underscore is the role number; with a palette part the call
                // uses NpcAtlas and passes that part, otherwise RoleAtlas with an empty palette.
                CBaseRoleAction.DoAtlasDownload(Sprite(listSp), ushort.Parse(ary[0]), ary.Length > 1 ? ary[1] : "", ary.Length > 1 ? E_PrefabUseType.NpcAtlas : E_PrefabUseType.RoleAtlas, false);
            }
            WL.PlayBGM("BGM0019");
            // Loads may finish on later steps, so stepping goes on until every sprite has an atlas
            // and BGM0019 is held as a stream.
            GameHost.StepOnContent(() => listSp.TrueForAll(cSp => cSp.atlas != null) && cGame.StreamManager.CheckIsContainStream("BGM0019"));
        });
        GameHost.AssertNoFault(strLog);
        // The expected order is the order the sprites were made: the two item atlases, then one
        // per role entry, whose full text, palette part included, follows Atlas_Role_.
        Assert.Equal(new[] { "Atlas_Item_0", "Atlas_Item_1" }.Concat(aryRoles.Select(str => "Atlas_Role_" + str)), listSp.Select(cSp => cSp.atlas?.name));
        Assert.True(cGame.StreamManager.CheckIsContainStream("BGM0019"));
    }

    // a sprite two levels under a role, as a role's part sprites are
    static UISprite Sprite(List<UISprite> list)
    {
        GameObject go = new GameObject("Body");
        go.transform.parent = new GameObject("Show").transform;
        go.transform.parent.parent = new GameObject("Role").transform;
        list.Add(go.AddComponent<UISprite>());
        // The sprite just added is returned, so the list keeps call order, which the atlas-name
        // check relies on.
        return list[list.Count - 1];
    }

    /// <summary>
    /// Fetches the bundle named by the manager's DataFileName from the content URL and returns
    /// whether LoadBundleData accepted it.
    /// </summary>
    static bool LoadShipped(CDataBehaviour cMgr)
    {
        WWW www = GameHost.Fetch(GameHost.ContentUrl() + "PC/Data/" + cMgr.DataFileName + ".unity3d");
        return cMgr.LoadBundleData(cMgr.DataFileName, www.assetBundle);
    }

    [Fact]
    public void TheOtherShippedDataFiles_ParseThroughTheirManagers()
    {
        GameHost.Boot();
        Assert.True(LoadShipped(DataMgrs.SkillData));
        COneSkillData cHeal = DataMgrs.SkillData.FindOne(13001);
        Assert.Equal(("Heal", (byte)E_TargetType.Both, (ushort)11001), (cHeal.Name, cHeal.TargetKind, DataMgrs.SkillData.FindIdByKey(2)));
        Assert.True(LoadShipped(DataMgrs.MotionData));
        Assert.Equal((ushort)10001, DataMgrs.MotionData.FindOneData(10001).SkillNameID);
        Assert.True(LoadShipped(DataMgrs.WemData));
        Assert.Equal((44, 48), (DataMgrs.WemData.GetDataPos("Tree"), DataMgrs.WemData.GetDataSize("Tree")));
        Assert.True(LoadShipped(DataMgrs.TransferPointData));
        Assert.Equal(("Field", (ushort)2), (DataMgrs.TransferPointData.GetData(2).MapName, DataMgrs.TransferPointData.GetData(2).SceneID));
        Assert.True(LoadShipped(DataMgrs.MissionGuideData));
        Assert.Equal("Guide", Game.Utility.gGuideMethods.GetResult_ShowTitle(DataMgrs.MissionGuideData.GetOneData(1).ResultList[0]));
        Assert.True(LoadShipped(DataMgrs.EveDoorLinkData));
        Assert.Equal(new ushort[] { 2 }, DataMgrs.EveDoorLinkData.GetLinkSceneID(1));
        Assert.True(LoadShipped(DataMgrs.TrafficSettingDataMgr));
        Assert.Equal(E_TrafficKind.Motor, DataMgrs.TrafficSettingDataMgr.GetTrafficKind(35001));
        Assert.True(LoadShipped(DataMgrs.FurnitureSettingDataMgr));
        Assert.Equal(1, DataMgrs.FurnitureSettingDataMgr.GetSeatCount(36001));
        Assert.True(LoadShipped(DataMgrs.RidePetSettingDataMgr));
        Assert.Equal(new Vector2(0, -20), DataMgrs.RidePetSettingDataMgr.GetRidePos(1, 1, 1, 1));
        Assert.True(LoadShipped(DataMgrs.OrgOccupiedBattleData));
        Assert.Equal((1, (ushort)20003), (DataMgrs.OrgOccupiedBattleData.miOpenContinentsNum, DataMgrs.OrgOccupiedBattleData.GetOne(1)[0].MakingID));
    }
}
