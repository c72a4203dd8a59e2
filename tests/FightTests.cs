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
/// The fight and what belongs to it, in the shipped town with the shipped data and views (content/): the server's
/// fight packets through CConnect's dispatch, the orders given with the fight's buttons, the skill book and auto play.
/// </summary>
public class FightTests
{

    // In the town (scene 1) with the shipped data, downloads from content/, a game server link on 127.0.0.1.
    static CGame InTown(out TcpClient cServer)
    {
        CGame cGame = GameHost.BootFromContent();
        string strUrl = GameHost.ContentUrl();
        foreach (CDataBehaviour cMgr in new CDataBehaviour[] { DataMgrs.SceneData, DataMgrs.SkillData, DataMgrs.MotionData, DataMgrs.NpcData, DataMgrs.ItemData })
            Assert.True(cMgr.LoadBundleData(cMgr.DataFileName, GameHost.Fetch(strUrl + "PC/Data/" + cMgr.DataFileName + ".unity3d").assetBundle));
        cGame.HumManage.LoginCallCreatePlayer();
        WL.InGamePlayer.ID = 4711;
        WL.InGamePlayer.SceneNum = 1;
        cGame.DownloadManager.SetInUseUrlPath(true, strUrl);
        cGame.DownloadManager.SetInUseUrlPath(false, strUrl);
        cGame.StartChangePlayerGameScene(E_ChangePlrSceneNeed.MapData);
        GameHost.StepUntil(() => cGame.InGame && NowScene.CurrMap == cGame.MapManage, 3);
        cServer = GameHost.ConnectToLocalServer();
        return cGame;
    }

    // 11/1 the event fight: 30 s a round, the player at (1, 2), the Slime (NPC 301) at (3, 2); waits for the Fight scene.
    static CGame InFight(out TcpClient cServer, Action<CGame> actInTown = null)
    {
        CGame cGame = InTown(out cServer);
        actInTown?.Invoke(cGame);
        string strFighter(int iCol, E_HumKind eKind, int iPID, int iNpc) => B(iCol) + B(2) + B((int)eKind) + I(iPID) + W(iNpc) + I(iPID) + I(100) + I(60) + W(10) + W(10) + B(1);
        cGame.FConnect.RevPacket(B(11) + B(1) + B((int)E_WarType.War_Event) + B((int)E_FWSType.FWS_Normal) + W(1) + B(30) + B(2)
            + strFighter(1, E_HumKind.Player, WL.InGamePlayer.ID, 0) + strFighter(3, E_HumKind.MapNpc, 0, 301));
        GameHost.StepUntil(() => cGame.CurrGameStatus.SceneStatus == E_GameScene.Fight && cGame.CurrGameStatus.LoadingStatus == E_LoadingStatus.Complete, 3);
        Assert.Equal("Fight", Application.loadedLevelName);
        return cGame;
    }

    // The object at the path; a path that starts with a form's name finds the form wherever it was put.
    static GameObject Obj(string strPath)
    {
        string[] ary = strPath.Split('/', 2);
        GameObject go = strPath.StartsWith("Form_") || strPath.StartsWith("Picnic") ? GameObject.Find(ary[0]) : null;
        return go == null ? GameObject.Find(strPath) : go.transform.Find(ary[1])?.gameObject;
    }

    // A touch on the object at the path, once it is there (downloaded views come in a few frames).
    static void Click(string strPath)
    {
        for (int i = 0; i < 4 && (Obj(strPath) == null || !Obj(strPath).activeInHierarchy); i++) GameHost.StepUntil(() => Obj(strPath) != null && Obj(strPath).activeInHierarchy);
        Assert.True(UICamera.Click(Obj(strPath)), strPath);
        GameHost.Step(1);
    }

    // The next packet the game sent on that main type (the others skipped).
    static string Sent(TcpClient cServer, int iType)
    {
        string s;
        do s = GameHost.ReadPacket(cServer); while (s[0] != iType);
        return s;
    }

    const string C_Choose = "UI Root_Form/FightStatusUI/Panel_FightChoose/";
    const int C_RiceBall = 20004;
    const string C_Slime = "Fight/RolePanel/FightNPC301/RoleContainer/FightRole";

    [Fact]
    public void FightPackets_LoadTheFight_AnOrderIsSent_TheRoundPlaysAndTheMapComesBack()
    {
        CGame cGame = InFight(out TcpClient cServer);
        Assert.Equal("Slime", GameObject.Find(C_Slime + "/Label").GetComponent<UILabel>().text);
        Assert.True(CFightUI.Instance.IsSettingPlayerAtk);
        // the attack on the Slime: 41/1 (1, 2) -> (3, 2), skill 0
        Click(C_Choose + "Btn_Attack");
        Click(C_Slime);
        Assert.Equal(B(41) + B(1) + B(1) + B(2) + B(3) + B(2) + W(0), Sent(cServer, 41));

        // 41/1 the round: the Slime plays its Attack (10001) on the player; 41/9 the fight ends once the round is played
        cGame.FConnect.RevPacket(B(41) + B(1) + B(3) + B(2) + W(10001) + B(1) + B(1) + B(2) + B(0) + B(0) + B(1) + B((int)E_AttrKind.Hp) + I(25) + B(1));
        Assert.Equal((1, (ushort)10001), (cGame.FightManage.SkillCount, CFightUI.Instance.GetFighter(3, 2).CurrentSkillID));
        GameHost.StepUntil(() => cGame.FightManage.SkillCount == 0);
        cGame.FConnect.RevPacket(B(41) + B(9) + B(1));
        GameHost.StepUntil(() => cGame.InGame, 3);
        Assert.Equal(("Map", E_GameScene.Fight, false, (ushort)1), (Application.loadedLevelName, cGame.CurrGameStatus.BeforeScene, WL.IsFighting, cGame.MapManage.CurrentGround.uNewID));
    }

    [Fact]
    public void FightItemAndSkill_ThePicnicBoxShowsItsFood_TheBattleSkillFormListsTheLearnedSkill()
    {
        // in the town the bag gets the picnic box (34376, bag slot 5), used from a hot key: the box opens with that slot;
        // the server's 23/131 [1 put in][box slot][item][quant][no message] keeps Rice Ball x2 in box slot 1; the fight
        // closes the box (and its close forgets the slot)
        CGame cGame = InFight(out TcpClient cServer, cTown =>
        {
            cTown.FConnect.RevPacket(B(156) + B(Game.Connect.CConnect.C_Kind_ItemUnused) + B(5) + W(34376) + B(1) + new string('\0', 28));
            CUI_HotKeyForm cHot = UIHandle.UI_HotKeyForm;
            cHot.Appear();
            Assert.True(cHot.SetHotKey(E_HotKeyKind.HotKey_Item, 34376, 1));
            Click("Form_HotKey/HotKey1");
            WL.InGamePlayer.OnClickPlayer();
            GameHost.StepUntil(() => UIHandle.PicnicBoxForm.GetVisible());
            cTown.FConnect.RevPacket(B(23) + B(131) + B(1) + B(1) + W(C_RiceBall) + B(2) + B(0));
        });
        // Btn_Item opens the picnic box for the fight with its food
        Click(C_Choose + "Btn_Item");
        Click("PicnicBoxFormForFight/parent_Storages/1");
        Assert.Equal("2", Obj("PicnicBoxFormForFight/parent_Storages/1/quant").GetComponent<UILabel>().text);
        // the pop-up's Btn_Use, then the player as target: 41/2 (1, 2) -> (1, 2), box slot 1, Rice Ball, from the box
        Click("UI Root/Camera/Form_Main/PopItemInfo/Btn_Use");
        Click("Fight/RolePanel/FightNPC4711/RoleContainer/FightRole");
        Assert.Equal(B(41) + B(2) + B(1) + B(2) + B(1) + B(2) + B(1) + W(C_RiceBall) + B(1), Sent(cServer, 41));

        // 41/10 the learned Strike (11001, level 1); 41/5 the next round; Btn_Skill's battle skill form lists it (5 SP)
        cGame.FConnect.RevPacket(B(41) + B(10) + W(11001) + B(1));
        cGame.FConnect.RevPacket(B(41) + B(5) + B(30));
        Click(C_Choose + "Btn_Skill");
        GameHost.StepUntil(() => Obj("Form_BattleSkill/Panel_Skills/Grid_Skill/Skill11001") != null);
        Transform tSlot = Obj("Form_BattleSkill/Panel_Skills/Grid_Skill/Skill11001").transform;
        Assert.Equal(("Strike", "5SP"), (tSlot.Find("Label_SkillName").GetComponent<UILabel>().text, tSlot.Find("Label_SP").GetComponent<UILabel>().text));
        // chosen bare-handed (its motion fits the fist) on the Slime: 41/1 with the skill
        Click("Form_BattleSkill/Panel_Skills/Grid_Skill/Skill11001");
        Click(C_Slime);
        string strSent;
        do strSent = Sent(cServer, 41); while (strSent[1] != 1);
        Assert.Equal(B(41) + B(1) + B(1) + B(2) + B(3) + B(2) + W(11001), strSent);
    }

    [Fact]
    public void SkillBookAndAutoPlay_TheBookListsTheSkills_AutoPlayStartsAndReopensInAFight()
    {
        CGame cGame = InTown(out TcpClient cServer);
        // the skill book from the main form lists the Attack (10001) and closes with its Btn_Close1
        const string C_Book = "UI Root/Camera/Form_Skills/Go_SetActive/";
        Click("UI Root/Camera/Form_Main/Buttons/Btn_Skill");
        for (int i = 0; i < 4 && GameObject.Find(C_Book + "PhysicalPart/Scroll View/Grid/10001/Name") == null; i++) GameHost.StepUntil(() => GameObject.Find(C_Book + "PhysicalPart/Scroll View/Grid/10001/Name") != null);
        Assert.Equal(("普通攻击", "Defend"), (GameObject.Find(C_Book + "PhysicalPart/Scroll View/Grid/10001/Name").GetComponent<UILabel>().text,
            GameObject.Find(C_Book + "PhysicalPart/Scroll View/Grid/60021/Name").GetComponent<UILabel>().text));
        Click(C_Book + "Bg_SkillForm/Btn_Close1");
        Assert.False(UIHandle.UI_SkillForm.IsVisible());

        // auto play: the shipped auto-play item 34900 (special ability 105) in bag
        // slot 3 opens its form, which starts it (107/1) and marks the item's slot; in a fight the status bar's Btn_AutoPlay,
        // shown while it works, opens it again
        WL.InGamePlayer.Thing[3].ID = 34900;
        WL.InGamePlayer.Thing[3].Quant = 1;
        cGame.ThingManage.SedUseItem(3, 1, 0);
        Click("Form_AutoPlay/_BasicForm/Btn_Done");
        Assert.Equal((B(107) + B(1), 10), (Sent(cServer, 107).Substring(0, 2), (int)UIHandle.UI_ItemForm.ItemImage[3].SelectedKind));
        cGame.FConnect.RevPacket(B(11) + B(1) + B((int)E_WarType.War_Event) + B((int)E_FWSType.FWS_Normal) + W(1) + B(30) + B(1)
            + B(1) + B(2) + B((int)E_HumKind.Player) + I(WL.InGamePlayer.ID) + W(0) + I(WL.InGamePlayer.ID) + I(100) + I(60) + W(10) + W(10) + B(1));
        GameHost.StepUntil(() => Application.loadedLevelName == "Fight", 3);
        Click("UI Root_Form/FightStatusUI/Btn_AutoPlay");
        GameHost.StepUntil(() => UIHandle.UI_AutoPlayForm.GetVisible());
        Assert.True(Flags.AutoPlay.IsWorking && UIHandle.UI_AutoPlayForm.GetVisible());
    }
}
