using System.Linq;
using System.Net.Sockets;
using System.Threading;
using Game.Logic;
using UnityEngine;
using Xunit;
using static GameHost;

/// <summary>
/// The rabbit wheel (Form_RouteHappy) that 57/20 opens in the shipped town: paid for, spun by its prize table, its prize told.
/// </summary>
public class MiniGameTests
{
    static GameObject UI(string strPath) => GameObject.Find("UI Root/Camera/" + strPath);

    [Fact]
    public void RabbitWheel_WithItsPrizeTable_SpinsToThePrize_AndTellsIt()
    {
        CGame cGame = EnterScene(1, 300, 200);
        TcpClient cServer = ConnectToLocalServer();
        string strLog = ErrorLog(() =>
        {
            // 100 green diamonds (75/1), the wheel at 5 a spin (57/21), opened (57/20)
            cGame.FConnect.RevPacket(Packet(75, 1, 100, (byte)0));
            cGame.FConnect.RevPacket(Packet(57, 21, (byte)19, (byte)1, (byte)2, (byte)1, (ushort)5, (ushort)0));
            cGame.FConnect.RevPacket(Packet(57, 20, (byte)2, (ushort)0, (byte)0));
            StepOnContent(() => UI("Form_RouteHappy") != null);
            // the first press asks for the payment; confirmed, the prize table is asked for (57/12/3)
            Assert.True(UICamera.Click(UI("Form_RouteHappy/btn_Start")));
            StepOnContent(() => UIHandle.WarningMsgForm.Visible);
            Assert.True(UICamera.Click(UI("Form_WarningMsg/Btn_Confirm")));
            Assert.Equal(B(57) + B(12) + B(3), ReadPacket(cServer, 57));
            // the prize table (57/12/3): 20 rows [slot][item][count]
            string strTable = "";
            for (int i = 1; i <= 20; i++) strTable += B(i) + W(i % 2 == 1 ? 20001 : 10001) + B(1);
            cGame.FConnect.RevPacket(Packet(57, 12, (byte)3, strTable));
            Step(2);
            Assert.True(UICamera.Click(UI("Form_RouteHappy/btn_Start")));
            Assert.Equal(B(71) + B(21) + B(1), ReadPacket(cServer));
            // slot 5, two of them: the wheel turns (by the clock) and stops there
            cGame.FConnect.RevPacket(Packet(71, 21, (byte)3, (byte)5, (byte)2));
            for (int i = 0; i < 400 && !WL.FormRoot.GetComponentsInChildren<UILabel>().Any(c => c.text.Contains("恭喜")); i++)
            {
                Thread.Sleep(20);
                Step(1);
            }
        });
        AssertNoFault(strLog);
        Assert.Contains(WL.FormRoot.transform.Find("FlyMsgPanel").GetComponentsInChildren<UILabel>(), c => c.text == "[00FF00]恭喜您获得2 个 [Bread]");
    }
}

