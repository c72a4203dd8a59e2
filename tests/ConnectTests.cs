using System;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using Game.Connect;
using Xunit;

public class ConnectTests
{
    // [length word][main type][rest], each char one byte
    private static byte[] Frame(string strBody)
    {
        // The length word counts the body only, main type included, not its own two bytes. A
        // 2-char request frames as 2, 0, 188, 2.
        string str = CBaseConnect.WordToChar((ushort)strBody.Length) + strBody;
        byte[] ary = new byte[str.Length];
        // Each char is cast to its low byte, which holds all of it because the packet helpers
        // write one byte per char.
        for (int i = 0; i < str.Length; i++) ary[i] = (byte)str[i];
        return ary;
    }

    // 188/2 activity list: one activity, every weekday, no name, no scene, level 30, no text
    private static readonly string s_strActList = CBaseConnect.ByteToChar(188) + CBaseConnect.ByteToChar(2) + CBaseConnect.ByteToChar(1)
        + CBaseConnect.ByteToChar(7) + CBaseConnect.ByteToChar(0) + CBaseConnect.ByteToChar(0xFE)
        + CBaseConnect.ByteToChar(0) + CBaseConnect.ByteToChar(0) + CBaseConnect.ByteToChar(23) + CBaseConnect.ByteToChar(59)
        + CBaseConnect.WordToChar(0) + CBaseConnect.WordToChar(0) + CBaseConnect.WordToChar(0)
        + CBaseConnect.ByteToChar(30) + CBaseConnect.ByteToChar(0);

    // 186/11 cooperate fight reward status: wins, max, opened
    private static string RewardStatus(byte byWin)
    {
        return CBaseConnect.ByteToChar(186) + CBaseConnect.ByteToChar(0x0B) + CBaseConnect.ByteToChar(byWin)
            + CBaseConnect.ByteToChar(5) + CBaseConnect.ByteToChar(0);
    }

    /// <summary>
    /// The 3000 ms cap turns a packet that never lands into a failed assert instead of a hang.
    /// </summary>
    private static void StepUntil(Func<bool> fDone)
    {
        Stopwatch sw = Stopwatch.StartNew();
        while (!fDone() && sw.ElapsedMilliseconds < 3000) GameHost.Step(1);
    }

    [Fact]
    public void Connection_SendsFramedPackets_DispatchesReceivedOnes_AndSurvivesServerClose()
    {
        CGame cGame = GameHost.Boot();
        // Port 0 lets the system pick a free port, which is read back from LocalEndpoint below.
        TcpListener cListener = new TcpListener(IPAddress.Loopback, 0);
        cListener.Start();
        try
        {
            Assert.True(cGame.FConnect.DoConnect("127.0.0.1", ((IPEndPoint)cListener.LocalEndpoint).Port));
            using (TcpClient cServer = cListener.AcceptTcpClient())
            {
                NetworkStream cStream = cServer.GetStream();
                cStream.ReadTimeout = 3000;

                // the activity list asks the server: 188/2 framed with its length
                cGame.ActivityListManage.SendUpdateActionListInfo();
                byte[] aryIn = new byte[4];
                int iGot = 0;
                while (iGot < 4) iGot += cStream.Read(aryIn, iGot, 4 - iGot);
                Assert.Equal(new byte[] { 2, 0, 188, 2 }, aryIn);

                // the reply and half of a second packet in one write, the rest later
                byte[] aryList = Frame(s_strActList);
                byte[] aryReward = Frame(RewardStatus(4));
                // The three extra bytes are the reward frame's length word and main type, so the
                // receiver has to hold back a partial frame.
                byte[] aryFirst = new byte[aryList.Length + 3];
                Array.Copy(aryList, aryFirst, aryList.Length);
                Array.Copy(aryReward, 0, aryFirst, aryList.Length, 3);
                cStream.Write(aryFirst, 0, aryFirst.Length);
                // One activity sent gives a length of 2, and the sent one is at index 1.
                StepUntil(() => cGame.ActivityListManage.ActListShow.Length == 2);
                Assert.Equal(2, cGame.ActivityListManage.ActListShow.Length);
                Assert.Equal((byte)7, cGame.ActivityListManage.ActListShow[1].byDataIdx);
                Assert.Equal((byte)30, cGame.ActivityListManage.ActListShow[1].byLimitLv);
                // The reward frame is still incomplete, so its win count hasn't been applied yet.
                Assert.Equal((byte)0, cGame.CooperateFightManager.mbyWinStage);

                cStream.Write(aryReward, 3, aryReward.Length - 3);
                StepUntil(() => cGame.CooperateFightManager.mbyWinStage == 4);
                Assert.Equal((byte)4, cGame.CooperateFightManager.mbyWinStage);
                Assert.Equal((byte)5, cGame.CooperateFightManager.mbyMaxRewardCount);
            }

            // the server has closed: the next update notices it without throwing
            Stopwatch sw = Stopwatch.StartNew();
            // This loops until the closed socket is noticed, and every DoUpdate on the way must
            // return without throwing.
            while (cGame.FConnect.IsConnecting && sw.ElapsedMilliseconds < 3000)
            {
                Assert.Null(Record.Exception(() => cGame.FConnect.DoUpdate()));
            }
            Assert.False(cGame.FConnect.IsConnecting);
            GameHost.Step(2);
        }
        finally
        {
            cListener.Stop();
        }
    }

    [Fact]
    public void RevPacket_IgnoresUnknownTypes_AndGoesOnAfterAHandlerThrows()
    {
        CGame cGame = GameHost.Boot();
        cGame.FConnect.RegisterHandler(250, delegate (string s) { throw new InvalidOperationException("handler fault"); });
        try
        {
            Assert.Null(Record.Exception(() => cGame.FConnect.RevPacket(CBaseConnect.ByteToChar(249) + "\u0001\u0002")));
            // The handler's exception stays inside RevPacket.
            Assert.Null(Record.Exception(() => cGame.FConnect.RevPacket(CBaseConnect.ByteToChar(250) + "\u0001")));
            // A later packet is still dispatched after the fault.
            cGame.FConnect.RevPacket(RewardStatus(3));
            Assert.Equal((byte)3, cGame.CooperateFightManager.mbyWinStage);
        }
        finally
        {
            // Null unregisters the throwing handler, even when an assert above has failed.
            cGame.FConnect.RegisterHandler(250, null);
        }
    }
}
