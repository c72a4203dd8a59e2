using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Game.Connect;
using Game.Data;
using Game.Type;
using Game.Type.Role;
using Xunit;
using static GameHost;

/// <summary>
/// The in-game managers that CGame creates: server packets reach them through CConnect.RevPacket,
/// requests leave through CGame.FConnect.SedMessage.
/// </summary>
public class ManagerTests
{

    /// <summary>Boots the game and creates the player the way login does.</summary>
    private static Cplayer BootWithPlayer(int iID)
    {
        CGame cGame = GameHost.Boot();
        cGame.HumManage.LoginCallCreatePlayer();
        Cplayer cPlayer = WL.InGamePlayer;
        cPlayer.ID = iID;
        return cPlayer;
    }

    /// <summary>
    /// Hands a packet (main type first) to CConnect as a received one and returns what was written
    /// to the error log meanwhile (RevPacket logs a handler's exception instead of throwing).
    /// </summary>
    private static string Rev(string strPacket)
    {
        TextWriter cOld = Console.Error;
        StringWriter cErr = new StringWriter();
        Console.SetError(cErr);
        try
        {
            WL.GameManager.FConnect.RevPacket(strPacket);
        }
        finally
        {
            Console.SetError(cOld);
        }
        return cErr.ToString();
    }

    [Fact]
    public void OnlineLottery_TakesCountdownAndRewardListFromPackets()
    {
        GameHost.Boot();
        COnlineLotteryManager cLottery = WL.GameManager.OnlineLotteryManager;

        // 1: remaining draws, target minutes, minutes so far: 180 - 100 - 1 = 79 -> 1 h 19 min 59 s
        Assert.Equal("", Rev(B(122) + B(1) + B(2) + W(180) + W(100)));
        Assert.Equal(2, cLottery.mbyRemainNum);
        Assert.True(cLottery.CheckRemainNum());
        Assert.Equal(1, cLottery.mbyRemainHours);
        Assert.Equal(19, cLottery.mbyRemainMins);
        Assert.Equal(59, cLottery.mbyRemainSecs);

        // 3: the reward list (item, quantity) until the packet ends; an index out of range is reset
        Assert.Equal("", Rev(B(122) + B(3) + W(501) + B(2) + W(777) + B(1)));
        int iIdx = 1;
        Assert.Equal(777, cLottery.GetRewardID(ref iIdx));
        iIdx = 5;
        Assert.Equal(501, cLottery.GetRewardID(ref iIdx));
        Assert.Equal(0, iIdx);

        // 2: the drawn reward
        Assert.Equal("", Rev(B(122) + B(2) + W(777) + B(1)));
        Assert.Equal(777, cLottery.mwItemID);
        Assert.Equal(1, cLottery.mbyQuant);
    }

    [Fact]
    public void HangingNet_TakesInfoAndTracksPlayersInTraining()
    {
        Cplayer cPlayer = BootWithPlayer(4711);
        CHangingNetManager cHang = WL.GameManager.HangingNetManager;

        // 1: form kind, max level gap, minutes, player exp flag + exp, npc exp flag + exp, dolls, minutes 2, 3
        Assert.Equal("", Rev(B(105) + B(1) + B(2) + B(15) + W(125) + B(1) + I(3000) + B(0) + I(40) + I(-1) + W(60) + W(480)));
        Assert.Equal(2, cHang.mbyFormKind);
        Assert.Equal(15, cHang.mbyMaxDiffLV);
        Assert.Equal(125, cHang.mwMins);
        Assert.True(cHang.mbPlayerCanAddHangNetExp);
        Assert.Equal(3000, cHang.miExp);
        Assert.False(cHang.mbNpcCanAddHangNetExp);
        Assert.Equal(40, cHang.miNpcExp);
        Assert.Equal(-1, cHang.miDecDoolNum);
        Assert.Equal(60, cHang.mwMins2);
        Assert.Equal(480, cHang.mwMins3);
        // the form waits for a loaded game scene (this is the login scene)
        Assert.True(cHang.mbOpenForm);

        // 5: status of a player: pid, atk, matk, in training
        Assert.Equal("", Rev(B(105) + B(5) + I(4711) + W(10) + W(20) + B(1)));
        Assert.True(cPlayer.mbUseHangingNet);
        Assert.Equal("", Rev(B(105) + B(5) + I(4711) + W(10) + W(20) + B(0)));
        Assert.False(cPlayer.mbUseHangingNet);
    }

    [Fact]
    public void Duplication_AfterLeavingADungeon_TheNextKillCountsAreTaken()
    {
        BootWithPlayer(4711);
        CDuplicationManager cDup = WL.GameManager.DuplicationManager;

        // 153/5/2: left the dungeon; then 10/3 a target (row, goal, npc) and 10/1 its kills (row, killed, name)
        Assert.Equal("", Rev(B(153) + B(5) + B(2)));
        Assert.Equal("", Rev(B(153) + B(10) + B(3) + B(1) + B(5) + W(401)));
        Assert.Equal("", Rev(B(153) + B(10) + B(1) + B(1) + B(2) + S("Ann")));
        Assert.Equal((401, 5, 2), (cDup.DupDetail.KillNum[1, 1], cDup.DupDetail.KillNum[1, 2], cDup.DupDetail.KillNum[1, 3]));
    }

    [Fact]
    public void UpgradeAbility_KeepsTheValuesOfValidKindsOnly()
    {
        GameHost.Boot();
        CUpgradeAbilityManage cUpgrade = WL.GameManager.UpgradeAbilityManage;

        // (kind, value) pairs until the end; kind 0 and 9 are read and dropped, a later pair replaces
        Assert.Equal("", Rev(B(0xB8) + B((byte)E_UseAbilityUpgradeItem.E_RevAbilityVal)
            + B(1) + B(30) + B(5) + B(200) + B(0) + B(7) + B(9) + B(8) + B(1) + B(31)));
        Assert.Equal(31, cUpgrade.GetAbilityValue(E_AbilityKind.E_AbilityKind_ATK));
        Assert.Equal(200, cUpgrade.GetAbilityValue((E_AbilityKind)5));
        Assert.Equal(0, cUpgrade.GetAbilityValue((E_AbilityKind)2));
        Assert.Equal(0, cUpgrade.GetAbilityValue((E_AbilityKind)9));
    }

    [Fact]
    public void PotentialEnergy_SetsThePlayersOrAFollowersPotential()
    {
        Cplayer cPlayer = BootWithPlayer(4711);

        Assert.Equal("", Rev(B(23) + B(0xD5) + B(1) + B(0) + B(6)));
        Assert.Equal(6, cPlayer.PotentialEnergy);
        // targets 1..4 are the followers; any other reads no value and changes nothing
        Assert.Equal("", Rev(B(23) + B(0xD5) + B(1) + B(5) + B(9)));
        Assert.Equal(6, cPlayer.PotentialEnergy);
    }

    [Fact]
    public void ConfuseStone_PutsTheSparOnTheBagItemOrTheWornEquipment()
    {
        Cplayer cPlayer = BootWithPlayer(4711);
        CConfuseStoneManager cStone = WL.GameManager.ConfuseStoneManager;

        // 1: level after, bag grid, spar id
        cStone.mbyEnhanceItemIdx = 7;
        Assert.Equal("", Rev(B(23) + B(0xD6) + B(1) + B(3) + B(7) + W(1234)));
        Assert.Equal(1234, cPlayer.Thing[7].MagicSparId);
        // 5: level after, equipment grid, follower index (0 = the player), spar id
        Assert.Equal("", Rev(B(23) + B(0xD6) + B(5) + B(4) + B(2) + B(0) + W(4321)));
        Assert.Equal(4321, cPlayer.Equip[2].MagicSparId);
    }

    [Fact]
    public void Friend_RebuildsTheListFromTheWholeListPacket()
    {
        BootWithPlayer(4711);
        CFriendManager cFriend = WL.GameManager.FriendManager;
        Func<int, string, string> Entry = delegate (int iID, string strName)
        {
            // id, name, lv, job, degree, element, sex, head, palette 1, palette 5, nickname, guild, pk wins
            return I(iID) + B(strName.Length) + strName + B(30) + B(1) + B(5) + B(2) + B(1) + B(3)
                + I(0) + I(0) + B(2) + "nk" + B(0) + I(12);
        };

        // main type 14 has no receiver in CConnect yet: the manager's receive method is called as it would be
        string strPacket = Entry(9001, "Ann") + Entry(9002, "Bob");
        int iPos = 0;
        cFriend.RevAllFriend(strPacket, ref iPos);
        Assert.Equal(strPacket.Length, iPos);
        Assert.True(cFriend.IsRevAllFriend);
        Assert.Equal(2, cFriend.CurrentFriendNum);
        Assert.Equal(9001, cFriend.FriendList[1].ID);
        Assert.Equal("Ann", cFriend.FriendList[1].Name);
        Assert.Equal(30, cFriend.FriendList[1].LV);
        Assert.Equal("nk", cFriend.FriendList[2].Nickname);
        Assert.Equal(12, cFriend.FriendList[2].PKWinNum);

        // a new whole list replaces the old one; ids 100..102 go to slot 0
        strPacket = Entry(100, "Sys") + Entry(9003, "Cat");
        iPos = 0;
        cFriend.RevAllFriend(strPacket, ref iPos);
        Assert.Equal(1, cFriend.CurrentFriendNum);
        Assert.Equal(100, cFriend.FriendList[0].ID);
        Assert.Equal(9003, cFriend.FriendList[1].ID);
        Assert.Equal(0, cFriend.FriendList[2].ID);
    }

    [Fact]
    public void Team_LoginInitMakesTheLoadedLeaderLeadItsPartners()
    {
        Cplayer cPlayer = BootWithPlayer(4711);

        // leader id, partner count, partner ids; a team whose leader isn't loaded is skipped
        Assert.Equal("", Rev(B(15) + B((byte)E_RelatedOption.eOpLoginInitSC)
            + I(5555) + B(1) + I(6666) + I(4711) + B(2) + I(7001) + I(7002)));
        Assert.Equal(E_TeamStatus.Leader, cPlayer.TeamStatus);
        Assert.Equal(4711, cPlayer.Team.LeaderID);
        Assert.Equal(2, cPlayer.Team.PartnerNum);
        Assert.Equal(7002, cPlayer.Team.Partner[2].ID);

        Assert.Equal("", Rev(B(15) + B((byte)E_RelatedOption.eOpConsoleTeamingsc) + I(7001)));
        Assert.Equal(7001, cPlayer.Team.consoleID);
    }

    [Fact]
    public void HangingNet_ReleaseButtonSendsTheReleaseRequest()
    {
        GameHost.Boot();
        using (TcpClient cServer = GameHost.ConnectToLocalServer())
        {
            // what the offline-training form's Release button calls
            WL.GameManager.HangingNetManager.C_GSSendReleaseHangingNet();
            Assert.Equal(B(105) + B(3), GameHost.ReadPacket(cServer));
        }
        WL.GameManager.FConnect.DoDisconnect();
    }

    [Fact]
    public void Team_JoinRequestIsSentAndAnUnansweredAskIsDeclinedAfterTenSeconds()
    {
        BootWithPlayer(4711);
        CTeamManager cTeam = WL.GameManager.TeamManager;
        COtherPlayer cOther = UnityEngine.ScriptableObject.CreateInstance<COtherPlayer>();
        cOther.ID = 8080;
        using (TcpClient cServer = GameHost.ConnectToLocalServer())
        {
            // what the player card's "join team" button calls
            cTeam.RequestAddTeam(cOther);
            Assert.Equal(B(15) + B((byte)E_RelatedOption.eOpAskPlayerTeamReq) + I(8080), GameHost.ReadPacket(cServer));

            // someone asks to join; with no answer the frame loop declines (3) after 10 s
            Assert.Equal("", Rev(B(15) + B((byte)E_RelatedOption.eOpAskPlayerTeamSC) + I(8080)));
            Assert.Equal(8080, cTeam.RequestID);
            GameHost.Step(290);
            Assert.Equal(8080, cTeam.RequestID);
            GameHost.Step(20);
            Assert.Equal(0, cTeam.RequestID);
            Assert.Equal(B(15) + B((byte)E_RelatedOption.eOpAskPlayerTeam) + B(3) + I(8080), GameHost.ReadPacket(cServer));
        }
        WL.GameManager.FConnect.DoDisconnect();
    }

    [Fact]
    public void RevPacket_SurvivesShortGarbledAndUnknownPackets()
    {
        BootWithPlayer(4711);
        COnlineLotteryManager cLottery = WL.GameManager.OnlineLotteryManager;
        Rev(B(122) + B(1) + B(2) + W(180) + W(100));

        // unknown main type, unknown sub type, a bare main type: ignored, state kept
        Rev(B(250) + B(1) + B(2));
        Rev(B(122) + B(9) + B(0));
        Rev(B(122));
        Assert.Equal(2, cLottery.mbyRemainNum);
        Assert.Equal(19, cLottery.mbyRemainMins);

        // cut short or carrying chars wider than a byte: no exception leaves RevPacket
        Rev(B(122) + B(1) + B(1));
        Rev(B(105) + B(5) + "\u4e2d");
        Rev(B(23) + B(0xD6) + B(1) + B(3));
        Rev(B(0xB8) + B((byte)E_UseAbilityUpgradeItem.E_RevAbilityVal) + B(1));
        // a handler that throws (follower 2 doesn't exist) is logged, not passed on
        Assert.Contains("CConnect", Rev(B(23) + B(0xD5) + B(1) + B(2) + B(9)));

        // and the next good packet is still handled
        Assert.Equal("", Rev(B(122) + B(1) + B(3) + W(180) + W(0)));
        Assert.Equal(3, cLottery.mbyRemainNum);
        Assert.Equal(2, cLottery.mbyRemainHours);
    }
}
