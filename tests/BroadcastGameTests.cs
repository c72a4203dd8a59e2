using System;
using System.Net.Sockets;
using Game.Logic;
using Game.Utility;
using UnityEngine;
using Xunit;
using static GameHost;

/// <summary>
/// The server's event broadcasts (150/20 activity notices, 150/22 the star, 150/23 fireworks), the bless balloon
/// (23/129/5) and the paid mini-games that 57/20 opens, from the shipped town.
/// </summary>
public class BroadcastGameTests
{
    CGame m_cGame;
    TcpClient m_cServer;

    void EnterTown()
    {
        m_cGame = GameHost.EnterScene(1, 300, 200);
        m_cServer = GameHost.ConnectToLocalServer();
    }

    static GameObject UI(string strPath) => GameObject.Find("UI Root/Camera/" + strPath);

    // the next packet the client sent on this main type (the map's own requests skipped)
    string Sent(int iType) => GameHost.ReadPacket(m_cServer, iType);

    void Rev(string strPacket) => m_cGame.FConnect.RevPacket(strPacket);

    [Fact]
    public void ActivityBroadcast_ShowsInTheChatBox_ThroughTheShippedBig5Table()
    {
        EnterTown();
        string strLog = ErrorLog(() =>
        {
            Rev(Packet(150, 20, (byte)2));      // 團P活動開始了
            StepOnContent(() => UI("Form_NewChatMsg/ChatMsg/Lab_Msg") != null && UI("Form_NewChatMsg/ChatMsg/Lab_Msg").GetComponent<UILabel>().text.Length > 10);
        });
        AssertNoFault(strLog);
        Assert.StartsWith("團P活動開始了！請各位十級以上", UI("Form_NewChatMsg/ChatMsg/Lab_Msg").GetComponent<UILabel>().text);
    }

    [Fact]
    public void Big5Table_BothWays_AndACharOutsideBig5IsDropped()
    {
        GBig5Fun.Load_Big5Table();
        GBig5Fun cBig5 = GBig5Fun.Instance;
        Assert.Equal(new byte[] { 0xA4, 0x40, (byte)'A', 0xC5, 0x77 }, cBig5.GetBytes("一A歡"));
        Assert.Equal("一A歡", cBig5.GetString(new byte[] { 0xA4, 0x40, (byte)'A', 0xC5, 0x77 }));
        // 团 (simplified) has no Big5 code: it is left out, the rest stays
        Assert.Equal(new byte[] { 0xA4, 0x40 }, cBig5.GetBytes("团一"));
    }

    [Fact]
    public void OwnStar_RisesOnThePanel_ThenTheStarSystemFormShows()
    {
        EnterTown();
        Rev(Packet(150, 22, (byte)1, (byte)0));     // Aries, the player's own
        StepOnContent(() => UI("Panel_StarToSky") != null);
        Assert.NotNull(UI("Panel_StarToSky"));
        StepOnContent(() => UI("Form_StarSystem") != null);
        Assert.Equal("Star_Aries-01", UI("Form_StarSystem/Star").GetComponent<UISprite>().spriteName);
        Assert.Null(UI("Panel_StarToSky"));
    }

    [Fact]
    public void Fireworks_AndTheBlessBalloon_ShowOverTheirPlayer_OnceTheirParticleIsDownloaded()
    {
        EnterTown();
        Rev(Packet(150, 23, 4711, (byte)3, (byte)1));           // the heart over the player
        StepOnContent(() => GameObject.Find("UI Root/FireWorks_Heart4711") != null);
        Assert.NotNull(GameObject.Find("UI Root/FireWorks_Heart4711"));
        Rev(Packet(23, 129, (byte)5, 4711));                    // a balloon for him
        StepOnContent(() => GameObject.Find("UI Root/Panel_BlessBallon/BlessBallon4711") != null);
        Assert.NotNull(GameObject.Find("UI Root/Panel_BlessBallon/BlessBallon4711"));
    }

    // the flying short messages now on screen
    static string Flying()
    {
        string str = "";
        Transform tPanel = WL.FormRoot.transform.Find("FlyMsgPanel");
        if (tPanel) foreach (UILabel cLab in tPanel.GetComponentsInChildren<UILabel>()) str += cLab.text + "\n";
        return str;
    }

    [Fact]
    public void SlotMachine1_TheRodAsksForThePaymentFirst_APaidPullSends71_8_AndClosingMidSpinTellsThePrize()
    {
        EnterTown();
        Rev(Packet(71, 8, (byte)3, (byte)3, (ushort)20001, (ushort)20001, (ushort)20004));  // the prize table
        Rev(Packet(57, 20, (byte)3, (ushort)0, (byte)0));
        StepOnContent(() => UI("Form_Slotmach") != null);
        // no price list, no diamonds: the pull asks for green diamonds and the confirm refuses
        Assert.True(UICamera.Click(UI("Form_Slotmach/Rod")));
        StepOnContent(() => UIHandle.WarningMsgForm.Visible);
        Assert.True(UICamera.Click(UI("Form_WarningMsg/Btn_Confirm")));
        Step(15);     // short messages fly up 0.4 s apart
        Assert.Contains("绿钻不足", Flying());
        // 100 diamonds (75/1), machine 8 open at 10 a pull (57/21): confirmed, the next pull goes out [green diamonds][lucky star]
        Rev(Packet(75, 1, 100, (byte)0));
        Rev(Packet(57, 21, (byte)19, (byte)1, (byte)8, (byte)1, (ushort)10, (ushort)0));
        Step(2);
        Assert.True(UICamera.Click(UI("Form_Slotmach/Rod")));
        StepOnContent(() => UIHandle.WarningMsgForm.Visible);
        Assert.Contains("[FFFF00]10[FFFFFF]绿钻", UI("Form_WarningMsg/Lab_Msg").GetComponent<UILabel>().text);
        Assert.True(UICamera.Click(UI("Form_WarningMsg/Btn_Confirm")));
        Assert.True(UICamera.Click(UI("Form_Slotmach/Rod")));
        Assert.Equal(B(71) + B(8) + B(1) + B(0), Sent(71));
        // the result (prize 2, reels 1 1 1, one piece); closing while the reels turn tells the prize and ends the game (57/1)
        Rev(Packet(71, 8, (byte)1, (byte)2, (byte)1, (byte)1, (byte)1, (byte)1));
        Step(2);
        Assert.True(UICamera.Click(UI("Form_Slotmach/Btn_Close_s")));
        Step(15);
        Assert.Contains("得到 1 个 " + Game.Data.DataMgrs.ItemData.GetName(20004), Flying());
        Assert.Equal(B(57) + B(1) + B(0), Sent(57));
    }
}
