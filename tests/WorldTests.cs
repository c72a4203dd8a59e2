using System;
using System.Collections.Generic;
using System.Net.Sockets;
using Game.Connect;
using Game.Data;
using Game.Type;
using UnityEngine;
using Xunit;
using static GameHost;

/// <summary>
/// The jobs inside the Map scene: walking by a click on the ground and by the path search (the mini map's click),
/// the auto-play loop, and a vehicle thrown on the sea by a click. The maps are the shipped town (1) and field (2),
/// entered with the server's entry packet.
/// </summary>
public class WorldTests
{
    const ushort C_Town = 1, C_Field = 2;


    /// <summary>Enters the scene with the player at (x, y) and runs fAct; nothing may reach the error log.</summary>
    static void InMap(ushort wScene, int iX, int iY, Action<CGame, CMap> fAct)
    {
        GameHost.AssertNoFault(GameHost.ErrorLog(() =>
        {
            CGame cGame = GameHost.EnterScene(wScene, (ushort)iX, (ushort)iY);
            fAct(cGame, cGame.MapManage);
        }));
    }

    static Vector3 RolePos() { return WL.InGamePlayer.Role.transform.localPosition; }

    // Frames (1/30 s) until the role stops; checks it went from block (14, 1) around the field's wall (column 16,
    // rows 1 to 3) below its end, on the map and never on the wall, to block (18, 1). Returns the frames taken.
    static int WalkAroundTheWall(CRoleAction cRole)
    {
        Assert.True(cRole.IsWalking);
        List<Vector3> tBlocks = new List<Vector3>();
        int iFrames = 0;
        for (; iFrames < 600 && cRole.IsWalking; iFrames++)
        {
            GameHost.Step(1);
            Vector3 v3 = Game.Utility.gGameRuleFunc.MapToBlockPos(RolePos());
            if (tBlocks.Count == 0 || tBlocks[tBlocks.Count - 1] != v3) tBlocks.Add(v3);
        }
        Assert.Equal(new Vector3(18, 1), tBlocks[tBlocks.Count - 1]);
        Assert.Contains(new Vector3(16, 4), tBlocks);
        foreach (Vector3 v3 in tBlocks)
        {
            Assert.InRange(v3.x, 1, 20);
            Assert.InRange(v3.y, 1, 15);
            Assert.NotEqual((byte)E_Block.Land, WL.GameManager.MapManage.CurrentGround.arybyTempBlock[(int)v3.x, (int)v3.y]);
        }
        return iFrames;
    }

    [Fact]
    public void ServerSendsThePlayerToAPlace_TheMapIsLoadedAgainWithTheRoleThere_AndTheMiniMapKeepsItsSigns()
    {
        InMap(C_Town, 10, 10, (cGame, cMap) =>
        {
            // 12/115: a mini map sign [map id high byte][low word][icon]
            cGame.FConnect.RevPacket(GameHost.Packet(12, 115, (byte)1, (ushort)2, (byte)7));
            Assert.Equal(7, Game.Logic.NowScene.MiniMapInfoSave[65538]);
            // 23/89, the answer to the teleport: [scene][x][y]
            cGame.FConnect.RevPacket(GameHost.Packet(23, 89, C_Town, (ushort)100, (ushort)60));
            GameHost.StepUntil(() => cGame.InGame && RolePos() == new Vector3(100, -60, 0), 3);
            Assert.Equal((E_GameScene.GameScene, true, new Vector3(100, -60, 0)), (cGame.CurrGameStatus.BeforeScene, cGame.InGame, RolePos()));
        });
    }

    [Fact]
    public void ClickOnTheGround_WalksTheRoleAroundTheWallFrameByFrame()
    {
        InMap(C_Field, 270, 10, (cGame, cMap) =>
        {
            // a click on the ground at block (18, 1), behind the wall: walked frame by frame, not at once, at the role's
            // 0.7 world units (157.5 pixels of the 450-high UI root) a second: about 200 pixels in 1.3 s
            Assert.True(UICamera.Click(cMap.transform.Find("Ground/0101").gameObject, cMap.transform.TransformVector(new Vector3(350, -10))));
            Assert.InRange(WalkAroundTheWall(WL.InGamePlayer.Role), 30, 50);
        });
    }

    [Fact]
    public void AutoPlay_WhileWorking_PatrolsAndHeadsBackOnceWhenTheDeathLimitIsReached()
    {
        InMap(C_Town, 39, 10, (cGame, cMap) =>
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
                Assert.Equal(cMap.transform.TransformVector(new Vector3(50, -10)), cRole.SprTweenPos.to);
                // a click on the ground doesn't move the role while the patrol walks
                Assert.True(UICamera.Click(cMap.transform.Find("Ground/0101").gameObject, cMap.transform.TransformVector(new Vector3(110, -90))));
                Assert.Equal(cMap.transform.TransformVector(new Vector3(50, -10)), cRole.SprTweenPos.to);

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
    }

    [Fact]
    public void UseAStarSearchPath_AsTheMiniMapClickDoes_WalksTheFoundPathAndIgnoresABlockedTarget()
    {
        InMap(C_Field, 270, 10, (cGame, cMap) =>
        {
            CRoleAction cRole = WL.InGamePlayer.Role;
            // a blocked target (the wall) finds nothing and the role stays
            cMap.UseAStarSearchPath(new Vector3(310, -30));
            Assert.False(cRole.IsWalking);

            cMap.UseAStarSearchPath(new Vector3(350, -10));
            Assert.True(cMap.mbWalkFromMiniMap);
            WalkAroundTheWall(cRole);
        });
    }

    [Fact]
    public void FindPath_AfterASearchElsewhere_StaysInItsWindowAndEndsAtItsOwnTarget()
    {
        InMap(C_Field, 270, 10, (cGame, cMap) =>
        {
            // the field grown to 120 x 120 blocks, free past its shipped 20 x 15 (that fits in one 20-block window)
            cMap.CurrentGround.uBlockArrayWidth = cMap.CurrentGround.uBlockArrayHeight = 120;
            Func<int, int, Vector3> fPos = (x, y) => Game.Utility.gGameRuleFunc.BlockToMapPos(x, y);
            // the first search, block (85, 50) to (80, 50), leaves its wave numbers right of column 70
            cMap.FindPath(fPos(85, 50), fPos(80, 50));
            // the second, (50, 50) (window columns 30 to 70) to (70, 60): along row 50 and down column 70, not on
            // into the old numbers at (71, 50) that lead to (80, 50)
            List<Vector3> tPath = cMap.FindPath(fPos(50, 50), fPos(70, 60));
            Assert.Equal(new Vector3(70, 60), tPath[tPath.Count - 1]);
            Assert.All(tPath, v3 => Assert.InRange(v3.x, 30, 70));
        });
    }

    [Fact]
    public void ClickOnTheSeaFromTheShore_ThrowsTheRaftOfTheBag_UnlessTheRulesRefuse()
    {
        const ushort C_Raft = 48010;   // the shipped raft (item kind 39, a sea way)
        // on the field's shore: block (7, 7), one step from its pond (columns 8 to 11, rows 6 to 9)
        InMap(C_Field, 139, 130, (cGame, cMap) =>
        {
            Cplayer cPlayer = WL.InGamePlayer;
            cPlayer.Thing[5].ID = C_Raft;
            GameObject oTile = cMap.transform.Find("Ground/0101").gameObject;
            Vector3 v3Sea = cMap.transform.TransformVector(new Vector3(155, -130));   // the pond's block (8, 7)
            string strThrow = B((byte)E_Connect.CM_PlayerThing) + B((byte)E_SubThingMsg.Traffic_ThrowAndUse) + B(5) + CBaseConnect.WordToChar(C_Raft);
            using (TcpClient cServer = GameHost.ConnectToLocalServer())
            {
                // refused: the auto-play remote is on; the special scene 10085
                Game.Logic.Flags.AutoPlay.IsWorking = true;
                UICamera.Click(oTile, v3Sea);
                Game.Logic.Flags.AutoPlay.IsWorking = false;
                cPlayer.SceneNum = 10085;
                UICamera.Click(oTile, v3Sea);
                cPlayer.SceneNum = C_Field;
                Assert.False(cPlayer.Role.IsWalking);
                WL.GameManager.HangingNetManager.C_GSSendReleaseHangingNet();
                Assert.Equal(B(105) + B(3), GameHost.ReadPacket(cServer));   // the first packet: nothing was thrown

                // allowed: the throw-and-use request for bag grid 5 goes out
                UICamera.Click(oTile, v3Sea);
                Assert.Equal(strThrow, GameHost.ReadPacket(cServer));
                Assert.Equal((5, C_Raft), (WL.GameManager.TrafficMgr.ThrowIdx, WL.GameManager.TrafficMgr.ThrowID));
            }
            WL.GameManager.FConnect.DoDisconnect();
        });
    }
}
