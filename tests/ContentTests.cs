using System;
using System.IO;
using Game.Data;
using Game.Type;
using UnityEngine;
using Xunit;

/// <summary>
/// The data files that ship in content/ (what the download server serves): the game's own readers load them.
/// </summary>
public class ContentTests
{
    static string ContentDir()
    {
        DirectoryInfo cDir = new DirectoryInfo(AppContext.BaseDirectory);
        while (!Directory.Exists(Path.Combine(cDir.FullName, "content"))) cDir = cDir.Parent;
        return Path.Combine(cDir.FullName, "content");
    }

    [Fact]
    public void ShippedDataFiles_LoadThroughTheirManagers_AndTheTownIsEnteredWithItsEvents()
    {
        CGame cGame = GameHost.Boot();
        string strUrl = "file://" + ContentDir() + "/";
        foreach (CDataBehaviour cMgr in new CDataBehaviour[] { DataMgrs.SceneData, DataMgrs.EveData, DataMgrs.ItemData,
            DataMgrs.Compound2Data, DataMgrs.TalkData, DataMgrs.MarkData, DataMgrs.NpcData, DataMgrs.FormulaData })
        {
            // as DataMgrs.DoLoadFromDownload does with the download of <url>PC/Data/<name>.unity3d
            Assert.True(cMgr.LoadBundleData(cMgr.DataFileName, GameHost.Fetch(strUrl + "PC/Data/" + cMgr.DataFileName + ".unity3d").assetBundle), cMgr.DataFileName);
        }
        Assert.Equal(("Town", "Field", E_LandType.InRoom), (DataMgrs.SceneData.GetName(1), DataMgrs.SceneData.GetName(2), DataMgrs.SceneData.GetLandType(63501)));
        Assert.Equal(("GPS", 39, 2), (DataMgrs.ItemData.GetName(34006), (int)DataMgrs.ItemData.GetKind(35001), (int)DataMgrs.ItemData.IsEggItem(34194)));
        Assert.Equal((20002, 36002), (DataMgrs.Compound2Data.FindOne(20003).StuffAry[1].StuffId, DataMgrs.Compound2Data.GetMachineId(20003)));
        Assert.Equal("Welcome to Town, traveller!", DataMgrs.TalkData.GetTalkMemo(1));
        Assert.Equal("Visit the field.", DataMgrs.MarkData.GetMarkStepDesc(1, 2));
        Assert.Equal(("Elder", 100), (DataMgrs.NpcData.GetName(102), DataMgrs.FormulaData.Current.aBaseHp));

        // the town entered as after login: its ground downloaded from content/, its events read from Event.emg
        cGame.HumManage.LoginCallCreatePlayer();
        WL.InGamePlayer.ID = 4711;
        WL.InGamePlayer.SceneNum = 1;
        WL.InGamePlayer.DestX = 60;
        WL.InGamePlayer.DestY = 60;
        cGame.DownloadManager.SetInUseUrlPath(true, strUrl);
        cGame.DownloadManager.SetInUseUrlPath(false, strUrl);
        cGame.StartChangePlayerGameScene(E_ChangePlrSceneNeed.MapData);
        GameHost.StepUntil(() => cGame.InGame && Game.Logic.NowScene.CurrMap == cGame.MapManage, 3);
        Assert.Equal((20, 15, 1), (cGame.MapManage.CurrentGround.uBlockArrayWidth, cGame.MapManage.CurrentGround.uBlockArrayHeight, (int)cGame.MapManage.CurrentGround.arybyTempBlock[5, 3]));
        Assert.Equal((3, 1), (cGame.EventManage.NPCCount, (int)cGame.EventManage.DoorCount));

        foreach (ushort wScene in new ushort[] { 2, 63501 })
        {
            COneGroundData cGround = new GameObject().AddComponent<COneGroundData>();
            byte[] ary = GameHost.Fetch(strUrl + "PC/Ground/Ground" + wScene + ".unity3d").bytes;
            cGround.LoadGround(ary, ary.Length);
            Assert.True(cGround.IsCompleteLoaded && cGround.uNewID == wScene);
        }
    }
}
