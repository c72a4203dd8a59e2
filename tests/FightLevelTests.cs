using System;
using System.Net.Sockets;
using Game.Data;
using Game.Logic;
using Game.Type;
using Game.Type.Role;
using UnityEngine;
using Xunit;
using static GameHost;

/// <summary>
/// The fight's flee, guard, grab and end, the player's level and attributes (12/13), the skill book's tabs and the co-op join,
/// in the shipped town with the shipped data and views (content/), the server's packets through CConnect's dispatch.
/// </summary>
public class FightLevelTests
{
    // In the town (scene 1) on the Slime (its event waits for 150/8) with the shipped skills, motions and NPCs.
    static CGame InTown()
    {
        CGame cGame = GameHost.EnterScene(1, 300, 200);
        foreach (CDataBehaviour cMgr in new CDataBehaviour[] { DataMgrs.SkillData, DataMgrs.MotionData, DataMgrs.NpcData })
            Assert.True(cMgr.LoadBundleData(cMgr.DataFileName, GameHost.Fetch(GameHost.ContentUrl() + "PC/Data/" + cMgr.DataFileName + ".unity3d").assetBundle));
        return cGame;
    }

    // 11/1 the event fight: the player at (1, 2), the Slime (NPC 301) at (3, 2).
    static CGame InFight()
    {
        CGame cGame = InTown();
        string strFighter(int iCol, E_HumKind eKind, int iPID, int iNpc) => B(iCol) + B(2) + B((int)eKind) + I(iPID) + W(iNpc) + I(iPID) + I(100) + I(60) + W(10) + W(10) + B(1);
        cGame.FConnect.RevPacket(B(11) + B(1) + B((int)E_WarType.War_Event) + B((int)E_FWSType.FWS_Normal) + W(1) + B(30) + B(2)
            + strFighter(1, E_HumKind.Player, WL.InGamePlayer.ID, 0) + strFighter(3, E_HumKind.MapNpc, 0, 301));
        GameHost.StepUntil(() => cGame.CurrGameStatus.SceneStatus == E_GameScene.Fight && cGame.CurrGameStatus.LoadingStatus == E_LoadingStatus.Complete, 3);
        return cGame;
    }

    [Fact]
    public void Flee_TheFleeIsPlayed_TheFightsEndBringsTheMapBack()
    {
        CGame cGame = InFight();
        // 41/4 the left side (column 1) flees: the player plays the flee (60041), one skill of the round
        cGame.FConnect.RevPacket(B(41) + B(4) + B(1));
        Assert.Equal((1, (ushort)60041), (cGame.FightManage.SkillCount, CFightUI.Instance.GetFighter(1, 2).CurrentSkillID));
        GameHost.StepUntil(() => cGame.FightManage.SkillCount == 0);
        Assert.Equal(0, cGame.FightManage.SkillCount);
        // 41/9 the fight's end: the map comes back
        cGame.FConnect.RevPacket(B(41) + B(9) + B(1));
        GameHost.StepUntil(() => cGame.InGame, 3);
        Assert.Equal(("Map", false), (Application.loadedLevelName, WL.IsFighting));
    }

    [Theory]
    [InlineData(60021, 0)]                     // Btn_Gurd: the guard, no target
    [InlineData((int)ENormalAttackID.Grab, 1)] // Btn_Grab on the Slime
    public void GuardAndGrab_TheRoundIsPlayed_TheFightsEndBringsTheMapBack(int iSkill, int iTargets)
    {
        CGame cGame = InFight();
        // 41/1 the player (1, 2) plays the act (the target: the Slime (3, 2), result 1, no attributes); the round ends once its motion is played
        cGame.FConnect.RevPacket(B(41) + B(1) + B(1) + B(2) + W(iSkill) + B(iTargets) + (iTargets > 0 ? B(3) + B(2) + B(1) + B(0) + B(0) : ""));
        Assert.Equal((1, (ushort)iSkill), (cGame.FightManage.SkillCount, CFightUI.Instance.GetFighter(1, 2).CurrentSkillID));
        GameHost.StepUntil(() => cGame.FightManage.SkillCount == 0);
        cGame.FConnect.RevPacket(B(41) + B(9) + B(1));
        GameHost.StepUntil(() => cGame.InGame, 3);
        Assert.Equal(("Map", false), (Application.loadedLevelName, WL.IsFighting));
    }

    [Fact]
    public void PlayerAttr_12_13ForThePlayer_TheMainFormShowsTheLevelHpSpAndExp()
    {
        CGame cGame = GameHost.EnterScene(1, 300, 200);
        const string C_Player = "UI Root/Camera/Form_Main/Player/";
        // 12/13 [kind 1: the player][slot 0][attribute][sign 1: +][value][param]: level 13 plays the level-up effect
        cGame.FConnect.RevPacket(Packet(12, 13, (byte)1, (ushort)0, (byte)E_AttrKind.Lv, (byte)1, 13, 0));
        GameHost.StepUntil(() => UIHandle.LevelUPAni.Visible);
        Assert.Equal(("13", true), (GameObject.Find(C_Player + "Lab_Lv").GetComponent<UILabel>().text, UIHandle.LevelUPAni.Visible));
        foreach (E_AttrKind eKind in new[] { E_AttrKind.MaxHp, E_AttrKind.MaxSp })
            cGame.FConnect.RevPacket(Packet(12, 13, (byte)1, (ushort)0, (byte)eKind, (byte)1, 200, 0));
        foreach (E_AttrKind eKind in new[] { E_AttrKind.Hp, E_AttrKind.Sp, E_AttrKind.Exp })
            cGame.FConnect.RevPacket(Packet(12, 13, (byte)1, (ushort)0, (byte)eKind, (byte)1, 50, 0));
        Assert.Equal(("50/200", "50/200", 50), (GameObject.Find(C_Player + "Bar_HP/Label").GetComponent<UILabel>().text,
            GameObject.Find(C_Player + "Bar_SP/Label").GetComponent<UILabel>().text, WL.InGamePlayer.Exp));
        // kind 4 (a follower) doesn't touch the player
        cGame.FConnect.RevPacket(Packet(12, 13, (byte)4, (ushort)1, (byte)E_AttrKind.Lv, (byte)1, 30, 0));
        Assert.Equal((byte)13, WL.InGamePlayer.Lv);
    }

    // A touch on the object at the path, once it is there and shown (downloaded views come in a few frames).
    static void Click(string strPath)
    {
        GameHost.StepUntil(() => GameObject.Find(strPath) != null && GameObject.Find(strPath).activeInHierarchy, 2);
        Assert.True(UICamera.Click(GameObject.Find(strPath)), strPath);
        GameHost.Step(1);
    }

    [Fact]
    public void SkillBook_TheTaughtSkillsAreListedUnderTheirTabs_HealUnderAssist()
    {
        CGame cGame = InTown();
        // 41/10 teaches Strike (11001, fight way 1: physical) and Heal (13001, fight way 7: restores HP, an assist skill)
        cGame.FConnect.RevPacket(B(41) + B(10) + W(11001) + B(1));
        cGame.FConnect.RevPacket(B(41) + B(10) + W(13001) + B(1));
        const string C_Book = "UI Root/Camera/Form_Skills/Go_SetActive/";
        Click("UI Root/Camera/Form_Main/Buttons/Btn_Skill");
        GameHost.StepUntil(() => GameObject.Find(C_Book + "PhysicalPart/Scroll View/Grid/11001") != null);
        Assert.Null(GameObject.Find(C_Book + "PhysicalPart/Scroll View/Grid/13001"));
        Click(C_Book + "TabMag");
        Assert.Equal(0, GameObject.Find(C_Book + "MagicalPart/Scroll View/Grid").transform.childCount);
        Click(C_Book + "TabAssis");
        Assert.Equal("Heal", GameObject.Find(C_Book + "AssistantPart/Scroll View/Grid/13001/Name").GetComponent<UILabel>().text);
    }

    [Fact]
    public void SkillBook_WithNoCompanion_ThePreviousAndNextRoleButtonsStayOnThePlayer()
    {
        InTown();
        const string C_Bg = "UI Root/Camera/Form_Skills/Go_SetActive/Bg_SkillForm/";
        Click("UI Root/Camera/Form_Main/Buttons/Btn_Skill");
        // companion slots 1..4 are empty: both buttons go round them back to the player (slot 0)
        Click(C_Bg + "Btn_PreRole");
        Assert.Equal(WL.InGamePlayer.Name, GameObject.Find(C_Bg + "Lab_RoleName").GetComponent<UILabel>().text);
        Click(C_Bg + "Btn_NextRole");
        Assert.Equal(WL.InGamePlayer.Name, GameObject.Find(C_Bg + "Lab_RoleName").GetComponent<UILabel>().text);
    }

    [Fact]
    public void CoopJoin_DuringTheSlimesEventItTellsWhy_AfterItsEndBtn_jointeamSends186_4()
    {
        // entered on the Slime (300, 200): its event (150/5) runs until the server's 150/8
        CGame cGame = GameHost.EnterScene(1, 300, 200);
        TcpClient cServer = GameHost.ConnectToLocalServer();
        string Sent(int iKind) { string s; do s = GameHost.ReadPacket(cServer); while (s[0] != 186 || s[1] != iKind); return s; }
        // 63/8 the co-op switch open; the hub's tab asks the list, 186/9 one team (7) of mine (4711), kind 1, 1 of 2
        cGame.FConnect.RevPacket(B(63) + B(8) + B(2) + B(1));
        Click("UI Root/Camera/Form_Main/Btn_Dup");
        Click("UI Root/Camera/Form_Activity/Base/List_Button/Btn_TeamFight");
        Assert.Equal(B(186) + B(9) + W(1), Sent(9));
        cGame.FConnect.RevPacket(B(186) + B(9) + W(1) + W(1) + W(0) + B(1) + W(7) + I(4711) + B(1) + B(0) + B(1) + B(2));
        const string C_Join = "UI Root/Camera/Form_Activity/Base/TeamFight/ListParent/List/ListInfo/Btn_jointeam";
        // the join during the event: refused (nothing sent), a flying message tells why
        Click(C_Join);
        Func<bool> fTold = () => WL.FormRoot.transform.Find("FlyMsgPanel") is Transform t && Array.Exists(t.GetComponentsInChildren<UILabel>(), cLab => cLab.text.Contains("事件中不可创立"));
        GameHost.StepUntil(fTold);
        Assert.True(fTold());
        while (cServer.Available > 0) Assert.NotEqual(B(186) + B(4), GameHost.ReadPacket(cServer).Substring(0, 2));
        // 150/8 ends the event: the join sends 186/4 [team]
        cGame.FConnect.RevPacket(B(150) + B(8));
        Click(C_Join);
        Assert.Equal(B(186) + B(4) + W(7), Sent(4));
    }
}
