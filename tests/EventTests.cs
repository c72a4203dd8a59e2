using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using Game.Data;
using Game.Logic;
using Game.Type;
using UnityEngine;
using Xunit;
using static GameHost;

/// <summary>
/// NPC talk, doors and the event forms in the shipped town: the client's requests, the server's answers through CConnect, the shipped views.
/// </summary>
public class EventTests
{

    CGame m_cGame;
    TcpClient m_cServer;
    // the shipped town entered as the start does; the download address stays on content/ (the downloaded DOWNLOADURLPATH.txt names 127.0.0.1:8080)
    void EnterTown()
    {
        m_cGame = GameHost.Boot();
        foreach (CDataBehaviour cMgr in new CDataBehaviour[] { DataMgrs.SceneData, DataMgrs.EveData, DataMgrs.TalkData, DataMgrs.NpcData, DataMgrs.ItemData })
            Assert.True(cMgr.LoadBundleData(cMgr.DataFileName, GameHost.Fetch(GameHost.ContentUrl() + "PC/Data/" + cMgr.DataFileName + ".unity3d").assetBundle));
        m_cGame.HumManage.LoginCallCreatePlayer();
        WL.InGamePlayer.ID = 1001;
        WL.InGamePlayer.SceneNum = 1;
        m_cGame.StartChangePlayerGameScene(E_ChangePlrSceneNeed.MapData);
        StepOnContent(() => m_cGame.InGame && NowScene.CurrMap == m_cGame.MapManage && UI("Form_Main") != null);
        m_cServer = GameHost.ConnectToLocalServer();
    }

    static GameObject UI(string strPath) => GameObject.Find("UI Root/Camera/" + strPath);
    static string Text(string strPath) => UI(strPath).GetComponent<UILabel>().text;

    // the server's side: the next packet the client sent on this main type (the map's own requests skipped)
    string Sent(int iType) => GameHost.ReadPacket(m_cServer, iType);

    void Rev(string strPacket) => m_cGame.FConnect.RevPacket(strPacket);

    [Fact]
    public void TappingAnNpc_TalksWithTheTalkDataText_ItsMenuAnswers_AndWalkingIntoTheDoorAsksForItsEvent()
    {
        EnterTown();
        // the tap on the town's first script NPC (the Shopkeeper) asks for its event
        Assert.True(UICamera.Click(GameObject.Find("UI Root/Map/MapNPC_1_101")));
        Assert.Equal(B(150) + B(4) + W(1), Sent(150));
        // 150/4 the result: the NPC (parameter 1) says talk 1 (result type RoleTalk, class 3)
        Rev(B(150) + B(4) + B(0) + W(1) + B(1) + B((int)Game.Type.Events.E_RunResultType.RoleTalk) + B(3) + W(1) + B(0) + I(0) + W(1) + B(0));
        StepOnContent(() => UI("se_TalkMsgFormPlus") != null);
        Assert.Equal(("Welcome to Town, traveller!", "Shopkeeper"), (Text("se_TalkMsgFormPlus/MsgText"), Text("se_TalkMsgFormPlus/Face_NpcName_Panel/Face_NPCName")));
        // a tap on the talk goes on with the event (150/2), the server ends it (150/8)
        Assert.True(UICamera.Click(UI("se_TalkMsgFormPlus")));
        StepOnContent(() => m_cGame.EventManage.IsCanAskServerEvent == false);
        Assert.Equal(B(150) + B(2), Sent(150));
        Rev(B(150) + B(8));
        Assert.False(m_cGame.EventManage.DoingEvent);

        // the Elder's menu: result MenuSelect (class MustTalk, surface style M_Serface) on surface 1 of the town's Event.emg lists
        // its two talks; the second chosen answers 150/1 with 31 ("3" and the row)
        Assert.True(UICamera.Click(GameObject.Find("UI Root/Map/MapNPC_2_102")));
        Assert.Equal(B(150) + B(4) + W(2), Sent(150));
        Rev(B(150) + B(4) + B(0) + W(1) + B(1) + B((int)Game.Type.Events.E_RunResultType.MenuSelect) + B(2) + W(2) + B(2) + I(0) + W(1) + B(0));
        Assert.Equal("The field lies east, beyond the gate.", Text("se_TalkMsgFormPlus/SelectionPanel/Selection 2"));
        Assert.True(UICamera.Click(UI("se_TalkMsgFormPlus/SelectionPanel/Selection 2")));
        Assert.Equal(B(150) + B(1) + B(31), Sent(150));
        Rev(B(150) + B(8));

        // the player steps into door 1 (cells (20,7)-(20,8)): 150/3 with the door; the server's change of scene holds the scan (150/7)
        WL.InGamePlayer.Role.transform.localPosition = new Vector3(390, -140);
        StepOnContent(() => m_cGame.EventManage.C_SSessioning);
        Assert.Equal(B(150) + B(3) + W(1), Sent(150));
        Rev(B(150) + B(7));
        Assert.True(m_cGame.EventManage.C_MeetedDoor);
    }

    [Fact]
    public void MainFormButtons_OpenTheirForms_AndTheServersAnswersShowInThem()
    {
        EnterTown();
        Assert.True(UICamera.Click(UI("Form_Main/Buttons/Btn_Task")));
        Assert.True(UICamera.Click(UI("Form_Main/Btn_MissionGuide")));
        StepOnContent(() => UI("Form_TaskView") != null && UIHandle.MissionGuideForm.FShowObj != null);
        Assert.Equal("1/1", Text("Form_TaskView/Go_SetActive/Bg_TaskView/Label_Page"));

        // PK: the form asks for its state (183); the energy (183/11, DC_ENERGY / DC_GIE) shows
        Assert.True(UICamera.Click(UI("Form_Main/Btn_PK")));
        StepOnContent(() => UI("Form_Pk") != null);
        Assert.Equal(183, Sent(183)[0]);
        Rev(B(183) + B(11) + B(1) + B(80));
        Assert.Equal("80", Text("Form_Pk/Lab_Energy"));

        // lottery: two draws left (122/1) light two flags
        Assert.True(UICamera.Click(UI("Form_Main/Btn_Lottery")));
        StepOnContent(() => UI("Form_loginreward") != null);
        Rev(B(122) + B(1) + B(2) + W(60) + W(10));
        Assert.Equal(("Flag_Light_04", "Flag_Dark_04"), (UI("Form_loginreward/flag_02").GetComponent<UISprite>().spriteName, UI("Form_loginreward/flag_03").GetComponent<UISprite>().spriteName));

        // dungeons: the activity hub asks for the dungeon list (1/1, E_ActivitiesCType.DunList)
        Assert.True(UICamera.Click(UI("Form_Main/Btn_Dup")));
        StepOnContent(() => UI("Form_Activity") != null);
        Assert.Equal(B(1) + B(1), Sent(1));
    }

    [Fact]
    public void ServerOpensCareerMaintenanceMiniGameIdleAndAdvertisement_AndTheDollStartsIdleTraining()
    {
        EnterTown();
        Rev(B(79) + B(2));
        Rev(B(150) + B(24) + B(10) + S("Back at noon"));
        Rev(B(57) + B(20) + B(3) + W(0) + B(0));                // slot machine 1 (E_PayMiniGameCode.SlotMach1)
        StepOnContent(() => UI("Form_Job") != null && UI("Form_maintain") != null && UI("Form_Slotmach") != null);
        Assert.Equal(("Back at noon", true, true), (Text("Form_maintain/Label_Msg"), UI("Form_Job/Select_1/Btn_Sliced") != null, UI("Form_Slotmach/Rod") != null));

        // offline exercise info (105/1): kind 1, an hour, 100 exp for the player
        Rev(B(105) + B(1) + B(1) + B(5) + W(60) + B(1) + I(100) + B(1) + I(50) + I(0) + W(30) + W(10));
        StepOnContent(() => UI("Form_OutLineExercise") != null);
        Assert.Contains("100 Exp", Text("Form_OutLineExercise/Label_Desc"));
        // the advertisement shows after a character creation that names the player (150/24 kind 6)
        Rev(B(150) + B(24) + B(6) + I(1001) + S("Hero"));
        StepOnContent(() => UI("Form_Advertisement") != null);
        Assert.NotNull(UI("Form_Advertisement"));

        // the kung-fu doll (item 34442) used from bag slot 1 asks for idle training: 105/10 with the slot
        WL.InGamePlayer.Thing[1].ID = 34442;
        WL.InGamePlayer.Thing[1].Quant = 1;
        m_cGame.ThingManage.SedUseItem(1, 1, 0);
        Assert.Equal(B(105) + B(10) + B(1), Sent(105));
    }
}

#region 合作戰鬥, 活動列表, 猜謎, 家園電腦 (area 18e)
public class EventTests18e : IDisposable
{

    CGame m_cGame;
    TcpClient m_cServer;

    public void Dispose() { if (m_cServer != null) m_cServer.Close(); }

    // the town entered from the shipped content with the server's entry 63/6, the server's side connected
    void Enter()
    {
        m_cGame = GameHost.EnterScene(1, 100, 200);
        GameHost.StepUntil(() => UI("Form_Main") != null);
        m_cServer = GameHost.ConnectToLocalServer();
    }

    static GameObject UI(string strPath) => GameObject.Find("UI Root/Camera/" + strPath);
    static string Text(string strPath) => UI(strPath).GetComponent<UILabel>().text;
    void Rev(string strPacket) => m_cGame.FConnect.RevPacket(strPacket);
    void Click(string strPath) => Assert.True(UICamera.Click(GameObject.Find(strPath.StartsWith("UI Root") ? strPath : "UI Root/Camera/" + strPath)), strPath);

    string Sent(int iType) => GameHost.ReadPacket(m_cServer, iType);

    [Fact]
    public void CoopPage_OpensOnTheServersSwitch_ListsJoinsAndReadies()
    {
        Enter();
        Rev(B(63) + B(8) + B(2) + B(1));                    // function switch: co-op open
        Click("Form_Main/Btn_Dup");
        GameHost.StepUntil(() => UI("Form_Activity") != null, 2);
        Click("Form_Activity/Base/List_Button/Btn_TeamFight");
        Assert.Equal(B(186) + B(14), Sent(186));
        Assert.Equal(B(186) + B(9) + W(1), Sent(186));
        // one team of mine (4711) on page 1/1, then the join (186/4), the server puts me in it and lists its members
        Rev(B(186) + B(9) + W(1) + W(1) + W(0) + B(1) + W(7) + I(4711) + B(1) + B(0) + B(1) + B(2));
        Assert.Equal("协力对战(1/2人)", Text("Form_Activity/Base/TeamFight/ListParent/List/ListInfo/Label_Team"));
        Click("Form_Activity/Base/TeamFight/ListParent/List/ListInfo/Btn_jointeam");
        Assert.Equal(B(186) + B(4) + W(7), Sent(186));
        Rev(B(186) + B(4) + I(4711) + W(7));
        Rev(B(186) + B(3) + W(7) + B(2) + I(4711) + B(0) + I(480) + I(500) + I(90) + I(100));
        Click("Form_Activity/Base/TeamFight/NewTeam/PlayerList/PlayerList/PlayerInfo/Btn_confirm");
        Assert.Equal(B(186) + B(7) + W(7) + B(1), Sent(186));
    }

    [Fact]
    public void ActivityListPage_ShowsTheServersSchedule_AndTeleportsToTheChosenOne()
    {
        Enter();
        // 188/2: one activity every day 00:00-23:59 in the field (2) at 30,150, no level limit
        Rev(B(188) + B(2) + B(1) + B(1) + S("Fishing") + B(254) + B(0) + B(0) + B(23) + B(59) + W(2) + W(30) + W(150) + B(0) + S("Catch"));
        Click("Form_Main/Btn_Dup");
        GameHost.StepUntil(() => UI("Form_Activity") != null, 2);
        Click("Form_Activity/Base/List_Button/Btn_Activity");
        Assert.Equal("Fishing", Text("Form_Activity/Base/List/Grid_Info/OneInfo(Clone)/Label_activityName"));
        Click("Form_Activity/Base/List/Grid_Info/OneInfo(Clone)");
        Click("Form_Activity/Base/Btn_TransTo");
        Assert.Equal(B(188) + B(3) + B(1), Sent(188));
    }

    [Fact]
    public void Quiz_TheServerOpensItAndAsks_TheChosenAnswerIsSent_TheResultMarksIt()
    {
        Enter();
        Rev(B(108) + B(1) + B(3));                          // ConundrunGameCode.EnterGame
        GameHost.StepUntil(() => UI("Form_Conundrum") != null, 2);
        Rev(B(108) + B(1) + B(1) + W(7) + S("1+1=?") + S("1") + S("2") + S("3") + S("4"));
        Assert.Equal("1+1=?", Text("Form_Conundrum/Question_parent/Question"));
        Click("Form_Conundrum/Choose/Choose_2/Label");
        Assert.Equal(B(108) + B(1) + B(1) + B(2) + W(7), Sent(108));
        Rev(B(108) + B(1) + B(5) + B(2) + B(3) + B(1));     // AnswerResult: answer 2, 3 lives, right
        Assert.True(UI("Form_Conundrum/Choose/Choose_2/Icon_correct").activeSelf);
    }

    [Fact]
    public void HouseComputer_OpensOnTheQueue_ContinuesMaking_TheAnswerStartsIt_CompleteNowAsksAndSends()
    {
        Enter();
        Rev(B(62) + B(80) + I(4711) + B(1) + W(0) + W(0) + W(0));
        Rev(B(23) + B(89) + W(63501) + W(100) + W(100));
        GameHost.StepUntil(() => CHouseForm.Instance != null, 3);
        Rev(B(64) + B(1) + B(1) + W(20003) + B(2) + I(30) + B(0));     // the queue: planks, not making yet
        Click("UI Root_Form/Form_House/Btn_OpenComputerForm");
        Assert.Equal(DataMgrs.ItemData.GetName(20003), GameObject.Find("UI Root_Form/Form_House/Form_Computer/Container/Grid/1/Label").GetComponent<UILabel>().text);
        GameHost.Step(2);
        Click("UI Root_Form/Form_House/Form_Computer/Container/Btn_MakeUp");
        Assert.Equal(B(62) + B(6) + B(1) + B(0) + B(0) + B(0) + B(0), Sent(62));
        Rev(B(64) + B(1) + B(1) + W(20003) + B(2) + I(30) + B(1));
        Assert.True(CComputerForm.Instance.BtnCompleteMake.isEnabled);
        Assert.Equal(1, WL.InGamePlayer.MakingThingIdx);
        // complete now: the short-message form asks, its OK sends 64/5 [the queue's slot being made]
        Click("UI Root_Form/Form_House/Form_Computer/Container/Btn_CompleteMake");
        GameHost.StepUntil(() => UIHandle.AC_shortMsgForm.Visible, 2);
        Assert.True(UICamera.Click(UIHandle.AC_shortMsgForm.FShowObj.transform.Find("btn_ok_1").gameObject));
        Assert.Equal(B(64) + B(5) + B(1), Sent(64));
    }
}
#endregion
