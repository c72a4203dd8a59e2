using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Game.Connect;
using Game.Data;
using Game.Type;
using UnityEngine;
using Xunit;

/// <summary>
/// The jobs inside the Map scene: walking by a click on the ground and by the path search (the mini map's click),
/// the auto-play loop, and a vehicle thrown on the sea by a click.
/// The map is entered as SceneTests does it (the scene table and the ground from a local download folder).
/// </summary>
public class WorldTests
{
    const ushort C_Scene = 10001;

    static string B(int i) { return CBaseConnect.ByteToChar((byte)i); }

    /// <summary>Boots, creates the player at (x, y), enters the Map scene on the given ground; returns the error log.</summary>
    static string InMap(byte[,] aryBlock, int iX, int iY, Action<CGame, CMap> fAct)
    {
        TextWriter cOld = Console.Error;
        StringWriter cErr = new StringWriter();
        Console.SetError(cErr);
        string strDir = Path.Combine(Path.GetTempPath(), "worldtests-" + Guid.NewGuid().ToString("N"));
        try
        {
            CGame cGame = GameHost.Boot();
            cGame.HumManage.LoginCallCreatePlayer();
            WL.InGamePlayer.ID = 4711;
            WL.InGamePlayer.DestX = (ushort)iX;
            WL.InGamePlayer.DestY = (ushort)iY;
            GameHost.EnterMap(cGame, strDir, C_Scene, aryBlock);
            fAct(cGame, cGame.MapManage);
        }
        finally
        {
            Console.SetError(cOld);
            Directory.Delete(strDir, true);
        }
        return cErr.ToString();
    }

    static byte[,] OpenGround(int iW, int iH) { return new byte[iW + 1, iH + 1]; }

    static Vector3 RolePos() { return WL.InGamePlayer.Role.transform.localPosition; }

    // 8 x 6 blocks (160 x 120) with a wall at column 3 open only at the bottom row
    static byte[,] WalledGround()
    {
        byte[,] ary = OpenGround(8, 6);
        for (int y = 1; y <= 5; y++) ary[3, y] = (byte)E_Block.Land;
        return ary;
    }

    // Frames of a second until the role stops (it walks 0.7 a second); checks it went around the wall of
    // WalledGround through the gap, on the map and never on the wall, to block (6, 1). Returns the frames taken.
    static int WalkAroundTheWall(CRoleAction cRole)
    {
        Assert.True(cRole.IsWalking);
        List<Vector3> tBlocks = new List<Vector3>();
        int iFrames = 0;
        for (; iFrames < 600 && cRole.IsWalking; iFrames++)
        {
            Engine.Step(1f);
            Vector3 v3 = Game.Utility.gGameRuleFunc.MapToBlockPos(RolePos());
            if (tBlocks.Count == 0 || tBlocks[tBlocks.Count - 1] != v3) tBlocks.Add(v3);
        }
        Assert.Equal(new Vector3(6, 1), tBlocks[tBlocks.Count - 1]);
        Assert.Contains(new Vector3(3, 6), tBlocks);
        foreach (Vector3 v3 in tBlocks)
        {
            Assert.InRange(v3.x, 1, 8);
            Assert.InRange(v3.y, 1, 6);
            Assert.NotEqual((byte)E_Block.Land, WL.GameManager.MapManage.CurrentGround.arybyTempBlock[(int)v3.x, (int)v3.y]);
        }
        return iFrames;
    }

    [Fact]
    public void ServerSendsThePlayerToAPlace_TheMapIsLoadedAgainWithTheRoleThere_AndTheMiniMapKeepsItsSigns()
    {
        string strLog = InMap(OpenGround(8, 6), 10, 10, (cGame, cMap) =>
        {
            // 12/115: a mini map sign [map id high byte][low word][icon]
            cGame.FConnect.RevPacket(GameHost.Packet(12, 115, (byte)1, (ushort)2, (byte)7));
            Assert.Equal(7, Game.Logic.NowScene.MiniMapInfoSave[65538]);
            // 23/89, the answer to the teleport: [scene][x][y]
            cGame.FConnect.RevPacket(GameHost.Packet(23, 89, C_Scene, (ushort)100, (ushort)60));
            GameHost.StepUntil(() => cGame.InGame && RolePos() == new Vector3(100, -60, 0), 3);
            Assert.Equal((E_GameScene.GameScene, true, new Vector3(100, -60, 0)), (cGame.CurrGameStatus.BeforeScene, cGame.InGame, RolePos()));
        });
        Assert.DoesNotContain("[Exception]", strLog);
        Assert.DoesNotContain("[Error]", strLog);
    }

    [Fact]
    public void ClickOnTheGround_WalksTheRoleAroundTheWallFrameByFrame()
    {
        string strLog = InMap(WalledGround(), 10, 10, (cGame, cMap) =>
        {
            // a click on the ground at block (6, 1), behind the wall: about 300 px at 0.7 a second, not at once
            Assert.True(UICamera.Click(cMap.transform.Find("Ground/0101").gameObject, cMap.transform.TransformVector(new Vector3(110, -10))));
            Assert.InRange(WalkAroundTheWall(WL.InGamePlayer.Role), 200, 599);
        });
        Assert.DoesNotContain("[Exception]", strLog);
        Assert.DoesNotContain("[Error]", strLog);
    }

    [Fact]
    public void AutoPlay_WhileWorking_PatrolsAndHeadsBackOnceWhenTheDeathLimitIsReached()
    {
        string strLog = InMap(OpenGround(8, 6), 39, 10, (cGame, cMap) =>
        {
            CAutoPlayManager cAuto = Game.Logic.Flags.AutoPlay;
            CRoleAction cRole = WL.InGamePlayer.Role;
            using (TcpClient cServer = GameHost.ConnectToLocalServer())
            {
                cAuto.IsCheckDie_Player = true;
                cAuto.MaxPlayerDie = 2;
                cAuto.ModifyCheckFlag(E_AutoFlags.Walk, true);   // the patrol's anchor: where the role stands
                GameHost.Step(1);
                Assert.False(cRole.IsWalking);   // nothing runs until the loop works

                cAuto.IsWorking = true;
                cAuto.PlayerDieCnt = 1;
                GameHost.Step(1);
                // the first patrol point: 3 right of the anchor, in block (3, 1), walked to its centre
                Assert.True(cRole.IsWalking);
                Assert.Equal(new Vector3(50, -10), cRole.SprTweenPos.to);
                // a click on the ground doesn't move the role while the patrol walks
                Assert.True(UICamera.Click(cMap.transform.Find("Ground/0101").gameObject, new Vector3(110, -90)));
                Assert.Equal(new Vector3(50, -10), cRole.SprTweenPos.to);

                // the second death: head back (5, 8) once, and the patrol stops
                cAuto.PlayerDieCnt = 2;
                GameHost.Step(1);
                Assert.Equal(B(5) + B(8), GameHost.ReadPacket(cServer));
                Assert.Equal((0, false, true), (cAuto.PlayerDieCnt, cAuto.IsAutoWalk, cAuto.FisSendAutoGoBack));
                cAuto.PlayerDieCnt = 2;
                GameHost.Step(1);
                WL.GameManager.HangingNetManager.C_GSSendReleaseHangingNet();
                Assert.Equal(B(105) + B(3), GameHost.ReadPacket(cServer));   // the next packet: no second head-back

                // working again starts over; a team member leaves the team (13, 4, leader) first
                cAuto.IsWorking = false;
                cAuto.IsWorking = true;
                WL.InGamePlayer.TeamStatus = Game.Type.Role.E_TeamStatus.Member;
                WL.InGamePlayer.Team.LeaderID = 777;
                cAuto.PlayerDieCnt = 2;
                GameHost.Step(1);
                Assert.Equal(B(13) + B(4) + CBaseConnect.IntToChar(777), GameHost.ReadPacket(cServer));
                Assert.Equal(B(5) + B(8), GameHost.ReadPacket(cServer));
                cAuto.IsWorking = false;
            }
            WL.GameManager.FConnect.DoDisconnect();
        });
        Assert.DoesNotContain("[Exception]", strLog);
    }

    [Fact]
    public void UseAStarSearchPath_AsTheMiniMapClickDoes_WalksTheFoundPathAndIgnoresABlockedTarget()
    {
        string strLog = InMap(WalledGround(), 10, 10, (cGame, cMap) =>
        {
            CRoleAction cRole = WL.InGamePlayer.Role;
            // a blocked target (the wall) finds nothing and the role stays
            cMap.UseAStarSearchPath(new Vector3(50, -30));
            Assert.False(cRole.IsWalking);

            cMap.UseAStarSearchPath(new Vector3(110, -10));
            Assert.True(cMap.mbWalkFromMiniMap);
            WalkAroundTheWall(cRole);
        });
        Assert.DoesNotContain("[Exception]", strLog);
        Assert.DoesNotContain("[Error]", strLog);
    }

    // The item table (Item.Dat) with one sea vehicle, a raft (kind 39, level 1), as DataMgrs loads the download.
    static void LoadRaftItem(ushort wRaft)
    {
        List<byte> l = new List<byte>();
        Action<int> W = v => l.AddRange(BitConverter.GetBytes((ushort)((v + 9) ^ 0xEFC3)));
        Action<int> Bt = v => l.Add((byte)((v + 9) ^ 0x9A));
        Action<int> I = v => l.AddRange(BitConverter.GetBytes((v + 9) ^ 0xB80FE34));
        W(wRaft);
        l.AddRange(new byte[COneItemData.C_NameLen + COneItemData.C_DescLen]);
        foreach (int v in new[] { 39, 1, 0, 0, 0, 0, 0, 0, 1, 1, 0, 0, 0, 0 }) Bt(v);
        for (int i = 0; i < 3; i++) I(0);
        for (int i = 0; i < 19; i++) W(0);
        for (int i = 0; i < 21; i++) I(0);
        string strFile = Path.Combine(Path.GetTempPath(), "worldtests-Item-" + Guid.NewGuid().ToString("N") + ".Dat");
        File.WriteAllBytes(strFile, l.ToArray());
        try
        {
            Assert.True(DataMgrs.ItemData.LoadBundleData("Item.Dat", GameHost.Fetch(strFile).assetBundle));
        }
        finally { File.Delete(strFile); }
    }

    [Fact]
    public void ClickOnTheSeaFromTheShore_ThrowsTheRaftOfTheBag_UnlessTheRulesRefuse()
    {
        const ushort C_Raft = 48010;
        byte[,] aryBlock = OpenGround(8, 6);
        for (int y = 1; y <= 6; y++) aryBlock[4, y] = (byte)E_Block.Sea;
        // on the shore: block (3, 3), one step from the sea in column 4
        string strLog = InMap(aryBlock, 59, 50, (cGame, cMap) =>
        {
            LoadRaftItem(C_Raft);
            Cplayer cPlayer = WL.InGamePlayer;
            cPlayer.Thing[5].ID = C_Raft;
            GameObject oTile = cMap.transform.Find("Ground/0101").gameObject;
            string strThrow = B((byte)E_Connect.CM_PlayerThing) + B((byte)E_SubThingMsg.Traffic_ThrowAndUse) + B(5) + CBaseConnect.WordToChar(C_Raft);
            using (TcpClient cServer = GameHost.ConnectToLocalServer())
            {
                // refused: the auto-play remote is on; the special scene 10085
                Game.Logic.Flags.AutoPlay.IsWorking = true;
                UICamera.Click(oTile, new Vector3(75, -50));
                Game.Logic.Flags.AutoPlay.IsWorking = false;
                cPlayer.SceneNum = 10085;
                UICamera.Click(oTile, new Vector3(75, -50));
                cPlayer.SceneNum = C_Scene;
                Assert.False(cPlayer.Role.IsWalking);
                WL.GameManager.HangingNetManager.C_GSSendReleaseHangingNet();
                Assert.Equal(B(105) + B(3), GameHost.ReadPacket(cServer));   // the first packet: nothing was thrown

                // allowed: the throw-and-use request for bag grid 5 goes out
                UICamera.Click(oTile, new Vector3(75, -50));
                Assert.Equal(strThrow, GameHost.ReadPacket(cServer));
                Assert.Equal((5, C_Raft), (WL.GameManager.TrafficMgr.ThrowIdx, WL.GameManager.TrafficMgr.ThrowID));
            }
            WL.GameManager.FConnect.DoDisconnect();
        });
        Assert.DoesNotContain("[Exception]", strLog);
    }
}
