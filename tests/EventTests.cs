using System;
using System.IO;
using Game.Data;
using Game.Type;
using UnityEngine;
using Xunit;

/// <summary>
/// NPC talk in the shipped town: tapping a script NPC asks the server (150/4), the server's talk result (150/4) runs.
/// </summary>
public class EventTests
{
    static string B(int i) => Game.Connect.CBaseConnect.ByteToChar((byte)i);
    static string W(int i) => Game.Connect.CBaseConnect.WordToChar((ushort)i);
    static string I(int i) => Game.Connect.CBaseConnect.IntToChar(i);

    [Fact]
    public void TappingAnNpc_AsksForItsEvent_AndTheServersTalkResultRuns()
    {
        CGame cGame = GameHost.Boot();
        DirectoryInfo cDir = new DirectoryInfo(AppContext.BaseDirectory);
        while (!Directory.Exists(Path.Combine(cDir.FullName, "content"))) cDir = cDir.Parent;
        string strUrl = "file://" + Path.Combine(cDir.FullName, "content") + "/";
        foreach (CDataBehaviour cMgr in new CDataBehaviour[] { DataMgrs.SceneData, DataMgrs.EveData, DataMgrs.TalkData, DataMgrs.NpcData })
            Assert.True(cMgr.LoadBundleData(cMgr.DataFileName, GameHost.Fetch(strUrl + "PC/Data/" + cMgr.DataFileName + ".unity3d").assetBundle));
        cGame.HumManage.LoginCallCreatePlayer();
        WL.InGamePlayer.ID = 4711;
        WL.InGamePlayer.SceneNum = 1;
        cGame.DownloadManager.SetInUseUrlPath(true, strUrl);
        cGame.DownloadManager.SetInUseUrlPath(false, strUrl);
        cGame.StartChangePlayerGameScene(E_ChangePlrSceneNeed.MapData);
        GameHost.StepUntil(() => cGame.InGame && Game.Logic.NowScene.CurrMap == cGame.MapManage, 3);

        // the tap on the town's first script NPC
        CNpcAction cNpc = GameObject.Find("MapNPC_1_" + Game.Logic.NowScene.MapNpc(1).ID).GetComponent<CNpcAction>();
        cNpc.OutCallClickDo();
        Assert.Equal(((ushort)1, true, true), (cGame.EventManage.NPCMousedownNO, cGame.EventManage.DoingEvent, cGame.EventManage.C_SSessioning));

        // 150/4 the result: the NPC (parameter 1) says talk 1 (result type RoleTalk, class 3)
        cGame.FConnect.RevPacket(B(150) + B(4) + B(0) + W(1) + B(1) + B((int)Game.Type.Events.E_RunResultType.RoleTalk) + B(3)
            + W(1) + B(0) + I(0) + W(1) + B(0));
        // the result ran (the session is over); the talk view se_TalkMsgFormPlus doesn't ship yet, so its showing isn't checked
        Assert.Equal((false, false), (cGame.EventManage.C_SSessioning, cGame.EventManage.IsCanAskServerEvent));
    }
}
