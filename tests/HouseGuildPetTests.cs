using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Game.Data;
using Game.Logic;
using UnityEngine;
using Xunit;
using static GameHost;

/// <summary>The tent's doorplate (62/45, 62/46), the guild chest's claim (87/15) and the pet career form (1/2, 1/1): packets
/// through CConnect.RevPacket, forms opened and clicked as the game does, requests read from a local listener.</summary>
public class HouseGuildPetTests
{
    const int C_Me = 4711;

    static void Rev(string strPacket) => AssertNoFault(ErrorLog(() => WL.GameManager.FConnect.RevPacket(strPacket)));

    static void WithServer(Action<TcpClient> fBody)
    {
        using (TcpClient cServer = ConnectToLocalServer())
        {
            try { fBody(cServer); }
            finally { WL.GameManager.FConnect.DoDisconnect(); }
        }
    }

    static GameObject Open(CBaseForm cForm)
    {
        if (!cForm.Visible) cForm.Appear();
        StepUntil(() => cForm.FShowObj != null && cForm.Visible, 1);
        Assert.True(cForm.Visible);
        return cForm.FShowObj;
    }

    static GameObject Find(GameObject oRoot, string strPath) => oRoot.transform.Find(strPath).gameObject;
    static string Label(GameObject oRoot, string strPath) => Find(oRoot, strPath).GetComponent<UILabel>().text;
    // the map's tents (not the template Camp_0) as "Camp_<slot>:<name label>"
    static string Tents(GameObject oMap)
    {
        string str = "";
        foreach (Transform t in oMap.transform)
        {
            if (t.name.StartsWith("Camp_") && t.name != "Camp_0") str += t.name + ":" + Label(t.gameObject, "Label") + " ";
        }
        return str;
    }

    static void Click(GameObject oRoot, string strPath) { Assert.True(UICamera.Click(Find(oRoot, strPath)), strPath); Step(1); }

    static void Type(GameObject oInput, string strText)      // as the start's type: the value, then Enter
    {
        UIInput cInput = oInput.GetComponent<UIInput>();
        cInput.value = strText;
        cInput.Submit();
    }

    [Fact]
    public void Doorplate_TypedWordsSend62_46_TheAnswersShowOnMyAndAnothersTent_ClearingSends62_45()
    {
        EnterScene(1, 100, 100);
        Rev(Packet(12, 7, 5000, "\x03" + "Bob", (ushort)1, (ushort)100, (ushort)150, (byte)1, (byte)0, 0, 0, (ushort)10002, (ushort)0, (ushort)0, (ushort)0, (ushort)0, (ushort)0));
        // 12/8 tents: owner, item, x, y, kinds (mine is Camp_1, Bob's Camp_2)
        Rev(Packet(12, 8, C_Me, (ushort)1, 200, 150, (byte)0, (byte)0));
        Rev(Packet(12, 8, 5000, (ushort)1, 300, 150, (byte)0, (byte)0));
        GameObject oMap = WL.GameManager.MapManage.gameObject;
        WithServer(cServer =>
        {
            GameObject oForm = Open(UIHandle.UI_DoorplateForm);
            Type(Find(oForm, "DoorplateWords"), "Welcome");
            Click(oForm, "Btn_Confirm");
            Assert.Equal(B(62) + B(46) + "Welcome", ReadPacket(cServer));
            Rev(B(62) + B(46) + S("Welcome"));
            Assert.Equal("Welcome", Label(oMap, "Camp_1/Label2"));
            // opened again it starts from the sign; cleared it sends 62/45, whose answer clears the tent's sign
            oForm = Open(UIHandle.UI_DoorplateForm);
            Assert.Equal("Welcome", Find(oForm, "DoorplateWords").GetComponent<UIInput>().value);
            Type(Find(oForm, "DoorplateWords"), "");
            Click(oForm, "Btn_Confirm");
            Assert.Equal(B(62) + B(45), ReadPacket(cServer));
            Rev(B(62) + B(45));
            Assert.Equal("", Label(oMap, "Camp_1/Label2"));
        });
        Rev(B(62) + B(82) + I(5000) + S("Hi"));
        Assert.Equal(("Hi", ""), (Label(oMap, "Camp_2/Label2"), Label(oMap, "Camp_1/Label2")));
    }

    [Fact]
    public void Camps_StoredTentsOnEntry_AreMadeInTheirOwnSlots_AnEntryOfAnOwnerNotThereLeavesTheTentInItsSlot()
    {
        EnterScene(1, 100, 100);
        Rev(Packet(23, 89, (ushort)1, (ushort)300, (ushort)200));
        StepUntil(() => !WL.GameManager.InGame);      // the map is loaded; the server's packets for it come before its set-up
        Rev(Packet(12, 7, 5000, "\x03" + "Bob", (ushort)1, (ushort)100, (ushort)150, (byte)1, (byte)0, 0, 0, (ushort)10002, (ushort)0, (ushort)0, (ushort)0, (ushort)0, (ushort)0));
        Rev(Packet(12, 8, 5000, (ushort)1, 300, 150, (byte)0, (byte)0));     // Bob's tent: Camp_1
        Rev(Packet(12, 8, C_Me, (ushort)1, 200, 150, (byte)0, (byte)0));     // mine: Camp_2
        // 12/9 the stored tents: 1 Bob's (made already), 2 one of 6000, who isn't on the map
        Rev(Packet(12, 9, 5000, (ushort)1, 300, 150, (byte)0, (byte)0, 6000, (ushort)1, 400, 150, (byte)0, (byte)0));
        StepUntil(() => WL.GameManager.InGame, 1);
        Assert.Equal("Camp_1:Bob的家 Camp_2:" + WL.InGamePlayer.Name + "的家 ", Tents(WL.GameManager.MapManage.gameObject));
    }

    [Fact]
    public void Camps_ATentOfAnOwnerNotYetKnown_IsNotLeftOnTheMap_MyTentAfterItStillCloses()
    {
        EnterScene(1, 100, 100);
        Rev(Packet(12, 8, 6000, (ushort)1, 300, 150, (byte)0, (byte)0));     // before its owner's 12/7
        Rev(Packet(12, 8, C_Me, (ushort)1, 200, 150, (byte)0, (byte)0));
        GameObject oMap = WL.GameManager.MapManage.gameObject;
        string strBefore = Tents(oMap);
        Rev(Packet(157, 1, C_Me));         // 157/1: my tent is taken back
        Step(1);
        Assert.Equal(("Camp_1:" + WL.InGamePlayer.Name + "的家 ", ""), (strBefore, Tents(oMap)));
    }

    [Fact]
    public void GuildChest_DuringTheEventJoinShows_ItsEndWhileOpenShowsReceive_WhichSends87_15()
    {
        EnterScene(1, 100, 100);
        // 87/148: 3 levels, 12 wins, me 12, day 3 hour 20 (the event runs); then the guild (87/101) keeps my wins
        Rev(B(87) + B(148) + B(3) + W(10) + W(30) + W(60) + I(12) + B(1) + I(C_Me) + W(12) + B(0) + B(0) + B(3) + B(20));
        Rev(B(87) + B(101) + S("Owls") + B(0) + B(1) + I(C_Me) + S("Hero") + B(30) + B(1) + B(2) + B(3) + B(1) + B(4)
            + I(0) + I(0) + S("") + I(0) + B(0) + B(1) + B(0) + B(0) + B(0) + "\0\0\0\0\0" + S("") + Game.Connect.CBaseConnect.FloatToChar(0f)
            + Game.Connect.CBaseConnect.FloatToChar(0f) + B(0));
        Click(Open(UIHandle.UI_GuildForm), "Btn_GuildChest");
        GameObject oChest = Open(UIHandle.UI_GuildChest);
        Assert.Equal("12", Label(oChest, "Panel_Member/Grid_Member/001/Label_Wins"));
        Assert.Equal((false, false, true), (Find(oChest, "Btn_Receive").activeSelf, Find(oChest, "Btn_Receive_Gray").activeSelf, Find(oChest, "Btn_Join").activeSelf));
        WithServer(cServer =>
        {
            Rev(B(87) + B(151) + B(6) + B(0));      // the event ends (day 6) while the chest is open
            Assert.True(Find(oChest, "Background/Label_NextTime").activeSelf);
            Click(oChest, "Btn_Receive");
            Assert.Equal(B(87) + B(15) + I(C_Me), ReadPacket(cServer));
        });
    }

    [Fact]
    public void GuildChest_TheReward87_15PumpsTheBreadsIconOncePerUnit()
    {
        EnterScene(1, 100, 100);
        GameObject oChest = Open(UIHandle.UI_GuildChest);
        Rev(B(87) + B(15) + B(1) + W(20001) + B(2));     // one entry: the Bread (20001) twice
        string strIcon = DataMgrs.ItemData.GetOneItem(20001).BoySGID.ToString();
        Transform tParent = Find(oChest, "Background/pumpItemParent").transform;
        int iPumped = 0;
        for (int i = 0; i < tParent.childCount; i++)
            if (tParent.GetChild(i).gameObject.activeSelf && tParent.GetChild(i).GetComponent<UISprite>().spriteName == strIcon) iPumped++;
        Assert.Equal(2, iPumped);
    }

    // one own pet (63/18) of level byLv: slot, NPC, exp, lv, hp, sp, 5 attributes, died, faith, grow kind, skill points,
    // name, 3 skills, 6 equips (22 bytes each), sublime, sport exp, degree, potential, modeling
    static string OwnPet(int iNpc, int iLv) => B(1) + W(iNpc) + I(0) + B(iLv) + I(80) + W(20) + W(1) + W(1) + W(1) + W(1) + W(1)
        + B(0) + B(50) + B(0) + W(0) + S("Rex") + B(0) + I(0) + B(0) + I(0) + B(0) + I(0) + new string('\0', 6 * 22) + B(0) + B(0) + B(0) + B(0) + W(0);

    [Fact]
    public void PetCareer_TheServersEventOpensTheFormForALevel100Pet_ItsChoiceSends1_1_ALowerPetClosesIt()
    {
        EnterScene(1, 100, 100);
        Assert.Equal(402, DataMgrs.NpcData.OldNpcToNewNpc(401));

        CUI_PetCareerForm cForm = UIHandle.PetCareerForm;
        WithServer(cServer =>
        {
            Rev(B(63) + B(18) + OwnPet(401, 99));
            Rev(B(41) + B(7) + I(401));          // Rex fights
            Rev(B(1) + B(2) + B(1));             // the career event (1/2 Info): level 99 is refused
            StepUntil(() => cForm.FShowObj != null, 2);
            Assert.False(cForm.Visible);
            Rev(B(63) + B(18) + OwnPet(401, 100));
            Rev(B(1) + B(2) + B(1));
            StepUntil(() => cForm.Visible, 1);
            GameObject oForm = cForm.FShowObj;
            Assert.Equal(("Puppy", "100", "Kitty", "1"), (Label(oForm, "LPet/Label_Name"), Label(oForm, "LPet/Label_Lv"), Label(oForm, "RPet/Label_Name"), Label(oForm, "RPet/Label_Lv")));
            Assert.Equal(B(1) + B(1) + B(1), ReadPacket(cServer));       // the bonuses asked on opening
            Click(oForm, "Btn_determine");
            Assert.Equal(B(1) + B(1) + B(2), ReadPacket(cServer));
        });
    }

    [Fact]
    public void PetCareer_TheServersEventWithNoPetFighting_IsHandledWithoutAFault()
    {
        EnterScene(1, 100, 100);
        Assert.Null(WL.InGamePlayer.GoFightNpc);
        Rev(B(1) + B(2) + B(1));                 // the career event (1/2 Info), no pet fights
        Assert.Equal(0, WL.GameManager.PetCareerManager.FNpcIdx);
    }
}
