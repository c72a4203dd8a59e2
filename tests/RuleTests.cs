using System.Collections.Generic;
using System.IO;
using Game.Data;
using Game.Type;
using Game.Utility;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules the jobs rest on: facing, scene names, the string and bit readers, the local string table, the path
/// search on the shipped field's blocks and the server list.
/// </summary>
public class RuleTests
{
    [Fact]
    public void GetDirection_FacesBySlopeWithVerticalAndSamePointEdges()
    {
        // map Y is negative downwards; ratios between 0.25 and 2 are diagonal, up to 0.25 horizontal
        Assert.Equal(E_Face.RightDown, gGameRuleFunc.GetDirection(E_Face.Up, 0, 0, 10, -10));
        Assert.Equal(E_Face.LeftUp, gGameRuleFunc.GetDirection(E_Face.Up, 10, -20, 0, 0));
        Assert.Equal(E_Face.RightUp, gGameRuleFunc.GetDirection(E_Face.Up, 0, -10, 10, -2));
        Assert.Equal(E_Face.Right, gGameRuleFunc.GetDirection(E_Face.Up, 0, 0, 10, -1));
        Assert.Equal(E_Face.Left, gGameRuleFunc.GetDirection(E_Face.Up, 0, 0, -10, -2));
        // steeper than 2 falls to up/down
        Assert.Equal(E_Face.Down, gGameRuleFunc.GetDirection(E_Face.Left, 0, 0, 4, -10));
        // dx = 0: the 0.001 keeps the ratio finite and the face is straight up or down
        Assert.Equal(E_Face.Down, gGameRuleFunc.GetDirection(E_Face.Left, 5, -5, 5, -50));
        Assert.Equal(E_Face.Up, gGameRuleFunc.GetDirection(E_Face.Left, 5, -50, 5, -5));
        // the same point keeps the old face
        Assert.Equal(E_Face.LeftUp, gGameRuleFunc.GetDirection(E_Face.LeftUp, 7, -7, 7, -7));
    }

    [Fact]
    public void DoLoadLevel_LoadsTheSceneNamedForEachStatusAndIgnoresOneWithoutScene()
    {
        Assert.Equal("0_Game", gGameRuleFunc.PlayStatusEnumToSceneName(E_GameScene.None));
        Assert.Equal("Login", gGameRuleFunc.PlayStatusEnumToSceneName(E_GameScene.LoginScreen));
        Assert.Equal("Map", gGameRuleFunc.PlayStatusEnumToSceneName(E_GameScene.GameScene));
        Assert.Equal("House", gGameRuleFunc.PlayStatusEnumToSceneName(E_GameScene.InHouse));
        Assert.Equal("Fight", gGameRuleFunc.PlayStatusEnumToSceneName(E_GameScene.Fight));
        Assert.Equal(string.Empty, gGameRuleFunc.PlayStatusEnumToSceneName(E_GameScene.SelectCharacter));

        // a status without a scene changes nothing in the game
        CGame cGame = GameHost.Boot();
        cGame.DoLoadLevel(E_GameScene.SelectCharacter);
        GameHost.Step(2);
        Assert.Equal(E_GameScene.LoginScreen, cGame.CurrGameStatus.SceneStatus);
        Assert.Equal("Login", Application.loadedLevelName);
    }

    [Fact]
    public void CutStr_SplitsAtTheKeyAndHandlesAMissingKey()
    {
        string str = "name=value=more";
        Assert.Equal("name", g_Func.CutStrBeforeKey(ref str, "="));
        Assert.Equal("value=more", str);
        str = "no key";
        Assert.Equal("no key", g_Func.CutStrBeforeKey(ref str, "="));
        Assert.Equal(string.Empty, str);

        str = "GS1*127.0.0.1";
        Assert.Equal("127.0.0.1", g_Func.CutStrAfterKey(ref str, "*"));
        Assert.Equal("GS1", str);
        str = "1[Local]1";
        Assert.Equal(string.Empty, g_Func.CutStrAfterKey(ref str, "//"));
        Assert.Equal("1[Local]1", str);

        str = "  /give 10";
        Assert.Equal(1, g_Func.OutKeyInStr(ref str, new string[] { "/take", "/give" }));
        Assert.Equal("10", str);
        Assert.Equal(-1, g_Func.OutKeyInStr(ref str, "/take"));
        Assert.Equal("10", str);
    }

    [Fact]
    public void BitHelpers_ReadAndWriteOneBitAndSplitBitNumbers()
    {
        Assert.Equal(1, g_Func.GetBitVal(1, 0x05));
        Assert.Equal(0, g_Func.GetBitVal(2, 0x05));
        Assert.Equal(1, g_Func.GetBitVal(3, 0x05));
        Assert.Equal(0, g_Func.GetBitVal(9, 0xFF));

        byte by = 0x05;
        g_Func.SetBitVal(2, 3, ref by);   // a value above 1 sets the bit
        Assert.Equal(0x07, by);
        g_Func.SetBitVal(1, 0, ref by);
        Assert.Equal(0x06, by);
        g_Func.SetBitVal(0, 1, ref by);   // bit 0 and bits past 8 don't exist
        g_Func.SetBitVal(9, 1, ref by);
        Assert.Equal(0x06, by);

        int iByte = 0;
        byte byBit = 0;
        Assert.True(g_Func.GetBitIdx(8, ref iByte, ref byBit));
        Assert.Equal((1, 8), (iByte, (int)byBit));
        Assert.True(g_Func.GetBitIdx(9, ref iByte, ref byBit));
        Assert.Equal((2, 1), (iByte, (int)byBit));
        Assert.False(g_Func.GetBitIdx(0, ref iByte, ref byBit));

        Assert.Equal(3, g_Func.AnalyseBit(0x1234, 4, 2));
    }

    [Fact]
    public void GTransWordsFunc_ConvertsOnlyWhileTheTableIsLoaded()
    {
        GameHost.Boot();   // CGame.Awake loads the table
        Assert.Equal("Hi 1", GTransWordsFunc.ToLocalStr("Hi 1"));
        Assert.Equal(new byte[] { 72, 105 }, GTransWordsFunc.ToBytes("Hi"));
        Assert.Equal("Hi", GTransWordsFunc.GetString(new byte[] { 72, 105, 0, 33 }));
        Assert.Equal(2, GTransWordsFunc.GetLength("Hi"));

        // two chars per UTF-16 unit, and back
        string strWire = GTransWordsFunc.Unicode_StrToChar("中A");
        Assert.Equal(4, strWire.Length);
        Assert.Equal("中A", GTransWordsFunc.Unicode_CharToStr(strWire));

        GTransWordsFunc.Free_LocalStringWordsTable();
        try
        {
            Assert.Equal(string.Empty, GTransWordsFunc.ToLocalStr("Hi"));
            Assert.Null(GTransWordsFunc.ToBytes("Hi"));
            Assert.Equal(0, GTransWordsFunc.GetLength("Hi"));
        }
        finally
        {
            GTransWordsFunc.Load_LocalStringWordsTable();
        }
        Assert.Equal("Hi", GTransWordsFunc.ToLocalStr("Hi"));
    }

    static Vector3 BlockCentre(int iX, int iY) { return gGameRuleFunc.BlockToMapPos(iX, iY); }

    [Fact]
    public void AStarPathSearch_GoesAroundAWallAndKeepsABoatOnTheWater()
    {
        // the shipped field (20 x 15 blocks): a wall at column 16, rows 1 to 3; a pond at columns 8 to 11, rows 6 to 9
        byte[,] aryBlock = GameHost.EnterScene(2, 10, 10).MapManage.CurrentGround.arybyTempBlock;
        const int W = 20, H = 15;
        // as CMap.UseAStarSearchPath: the target's block is checked, then the pass list of the way is used
        Assert.True(gGameRuleFunc.CheckBlockPass(E_TrafficWay.None, E_Block.Water));
        Assert.False(gGameRuleFunc.CheckBlockPass(E_TrafficWay.Land, E_Block.Water));
        int iFound = 0;
        CAStarPathSearch cSearch = WL.GameManager.AStarPathSearch;
        cSearch.SetInfo(20, 20, W, H, aryBlock, gGameRuleFunc.GetBlockPassList(E_TrafficWay.None), new EventDelegate(() => iFound++));

        List<Vector3> tPath = new List<Vector3>();
        Assert.True(cSearch.GetPath(BlockCentre(14, 1), BlockCentre(18, 1), tPath));
        Assert.Equal(1, iFound);
        Assert.Equal(new Vector3(18, 1), tPath[tPath.Count - 1]);   // the path is in blocks, the start first
        Vector3 v3Prev = new Vector3(14, 1);
        foreach (Vector3 v3B in tPath)
        {
            Assert.True(Mathf.Abs(v3B.x - v3Prev.x) <= 1 && Mathf.Abs(v3B.y - v3Prev.y) <= 1, "one block per step");
            Assert.NotEqual((byte)E_Block.Land, aryBlock[(int)v3B.x, (int)v3B.y]);
            v3Prev = v3B;
        }
        Assert.Contains(new Vector3(16, 4), tPath);   // below the wall's end

        // a boat (Sea way) crosses the pond but may not leave it
        cSearch.SetInfo(20, 20, W, H, aryBlock, gGameRuleFunc.GetBlockPassList(E_TrafficWay.Sea), new EventDelegate(() => iFound++));
        Assert.True(cSearch.GetPath(BlockCentre(8, 6), BlockCentre(11, 9), tPath));
        Assert.False(cSearch.GetPath(BlockCentre(9, 7), BlockCentre(14, 7), tPath));
        Assert.Empty(tPath);
        Assert.Equal(2, iFound);
    }

    [Fact]
    public void RevServerIPList_ReadsHeadersAndAddressesSkipsBadLinesAndCountsSelectable()
    {
        CGame cGame = GameHost.Boot();
        CServerIPData cData = cGame.SerIPData;
        string strList =
            "GS0*10.9.9.9\n" +                 // before any header: ignored
            "1[Alpha]7  // first server\n" +
            "GS1*127.0.0.1\n" +
            "GS2*127.0.0.2\n" +
            "GS1b*127.0.0.1\n" +               // the same address again: not added
            "2[Test]95\n" +                     // 95 is listed but not selectable
            "GS3*127.0.0.3\n" +
            "3[Beta]12\n" +
            "GS4*127.0.0.4\n" +
            "x[Bad]3\n" +                       // bad order number: logged and skipped
            "GS5*127.0.0.5\n";
        TextWriter twErr = System.Console.Error;
        StringWriter swErr = new StringWriter();
        System.Console.SetError(swErr);
        try { cData.RevServerIPList(strList, true); }
        finally { System.Console.SetError(twErr); }

        Assert.Contains("RevServerIPList Error!", swErr.ToString());
        Assert.Contains("at line 10", swErr.ToString());
        Assert.Equal(3, cData.CurrentDBGSInfoMap.Count);
        COneDBInfo cAlpha = cData.FindOneByShowIdx(1);
        Assert.Equal(7, cAlpha.DBNo);
        Assert.Equal("Alpha", cAlpha.DBName);
        Assert.Equal(new[] { "127.0.0.1", "127.0.0.2" }, cAlpha.GSIpList.ConvertAll(g => g.IPAddr).ToArray());
        Assert.Equal("Test", cData.FindOneByDBNo(95).DBName);
        Assert.Equal(new[] { "127.0.0.4" }, cData.FindOneByDBNo(12).GSIpList.ConvertAll(g => g.IPAddr).ToArray());
        Assert.Null(cData.FindOneByShowIdx(0));
        Assert.False(cData.IsOnlyOneCanSelectDB);
        Assert.Same(cAlpha, cData.GetFirstCanSelect());
        Assert.Equal(12, cData.GetLastCanSelect().DBNo);
        Assert.Equal(95, cData.GetDBNo(1));

        // a new list replaces the old one and the count starts again
        cData.RevServerIPList("1[Only]3\nGS*127.0.0.1\n2[Test]95\n", true);
        Assert.Equal(2, cData.CurrentDBGSInfoMap.Count);
        Assert.True(cData.IsOnlyOneCanSelectDB);
        Assert.Equal(3, cData.GetFirstCanSelect().DBNo);
    }

    [Fact]
    public void GetTransSymbolMsg_ReplacesPairedMarksAndCutsOutTheFaceOfTheLastSet()
    {
        CGame cGame = GameHost.Boot();
        cGame.HumManage.LoginCallCreatePlayer();
        WL.InGamePlayer.Name = "Ann";
        rMsgExtraOut rOut;
        Assert.Equal("Hit [FF0000]Boss[-] now", gGameRuleFunc.GetTransSymbolMsg("Hit #rBoss/#R now", out rOut));
        Assert.Equal(E_MsgSyntaxExtraKind.None, rOut.Kind);
        Assert.Equal("Hi #r alone", gGameRuleFunc.GetTransSymbolMsg("Hi #r alone", out rOut));   // no end mark
        Assert.Equal("Bold Ann\nx", gGameRuleFunc.GetTransSymbolMsg("#bBold/#b #n/#n#e/#ex", out rOut));
        Assert.Equal("[FF0000]Red[-] Hello", gGameRuleFunc.GetTransSymbolMsg("#rRed/#r #f12/#fHello", out rOut));
        Assert.Equal((E_MsgSyntaxExtraKind.BigFace, "12"), (rOut.Kind, rOut.Detail));
        Assert.Equal(string.Empty, gGameRuleFunc.GetTransSymbolMsg(null, out rOut));
    }
}
