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
}
