/*
 * Checks gDataFunc.ReadData against bytes built by CDatWriter with the same keys and bias that
 * SetReadDecrypt installs, covering the values, strings and position moves it returns and its
 * failures. The other tests load tables through the game: the light table from a registered text
 * resource, the shipped item table, whose items are then placed in a CTRE_ItemGrid bag, and the
 * auto-play settings saved to and read back from PlayerPrefs. Where a test changes shared state
 * (read keys, the registered resource, the saved key), a finally block undoes it.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Game.Data;
using Game.Utility.Data;
using UnityEngine;
using Xunit;

/// <summary>
/// The data readers (fed values coded here as they decode them) and the tables the game parses with them.
/// </summary>
public class DataTests
{
    /// <summary>Writes values as the readers decode them: (value + bias) ^ key, strings reversed.</summary>
    sealed class CDatWriter
    {
        readonly List<byte> m_list = new List<byte>();
        readonly byte m_byXor, m_byBias; readonly ushort m_wXor; readonly int m_iXor;
        public CDatWriter(byte byXor, ushort wXor, int iXor, byte byBias) { m_byXor = byXor; m_wXor = wXor; m_iXor = iXor; m_byBias = byBias; }
        /// <summary>
        /// For example B(50) with key 0x0F and bias 8 stores 58 ^ 15 = 53, and the reader's 53 ^ 15
        /// - 8 gives 50 back.
        /// </summary>
        public CDatWriter B(int v) { m_list.Add((byte)((v + m_byBias) ^ m_byXor)); return this; }
        /// <summary>
        /// The result is cut to 16 bits and written as two bytes in BitConverter's byte order.
        /// </summary>
        public CDatWriter W(int v) { m_list.AddRange(BitConverter.GetBytes((ushort)((v + m_byBias) ^ m_wXor))); return this; }
        /// <summary>
        /// Four bytes, not truncated; -7 is stored as (-7 + 8) ^ key, that is 1 ^ key.
        /// </summary>
        public CDatWriter I(int v) { m_list.AddRange(BitConverter.GetBytes((v + m_byBias) ^ m_iXor)); return this; }
        public CDatWriter Raw(params byte[] ary) { m_list.AddRange(ary); return this; }
        public CDatWriter Str(string str, int iLen, bool bReversed = true)
        {
            // A zero-padded buffer of exactly iLen bytes; CopyTo throws if the ASCII text is
            // longer.
            byte[] ary = new byte[iLen];
            Encoding.ASCII.GetBytes(str).CopyTo(ary, 0);
            // The padding is reversed too, so it comes first: "Song" in 8 bytes is four zeros then
            // gnoS.
            if (bReversed) Array.Reverse(ary);
            return Raw(ary);
        }
        public byte[] ToArray() { return m_list.ToArray(); }
    }

    [Fact]
    public void ReadData_DecodesValuesAndStringsAndFailsWithoutMovingOnBadReads()
    {
        GameHost.Boot();   // the string reader needs the game's string table
        // Positions: 7 after the three numbers, 15 and 36 after the two strings, 42 after the
        // block string, 46 after the two ushorts; the bad byte sits at 46 and the last two bytes
        // at 47 and 48.
        byte[] ary = new CDatWriter(0x0F, 0x1234, 0x0BADF00D, 8)
            .B(50).W(1000).I(-7)
            .Str("Song", 8)                       // an even length is reversed whole too
            .Str("Hero", 21)
            .Raw(3, (byte)'a', (byte)'b', (byte)'c', 0, 0)   // block string: length byte first, not reversed
            .W(1).W(2)
            .Raw(0x0F)                            // decodes below 0: a bad byte
            .Raw(1, 2).ToArray();                 // two bytes left: too short for an int
        // The reader's keys and bias must match the writer's, or every value decodes to something
        // else.
        gDataFunc.SetReadDecrypt(0x0F, 0x1234, 0x0BADF00D, 8);
        try
        {
            int iPos = 0;
            Assert.True(gDataFunc.ReadData(ary, ref iPos, out byte byVal));
            Assert.True(gDataFunc.ReadData(ary, ref iPos, out ushort wVal));
            Assert.True(gDataFunc.ReadData(ary, ref iPos, out int iVal));
            Assert.Equal((50, 1000, -7, 7), ((int)byVal, (int)wVal, iVal, iPos));
            Assert.True(gDataFunc.ReadData(ary, ref iPos, out string str, 8));
            Assert.Equal("Song", str);
            Assert.True(gDataFunc.ReadData(ary, ref iPos, out str, 21));
            Assert.Equal("Hero", str);
            // Six bytes: the length byte, abc and two padding zeros, ending at 42.
            Assert.True(gDataFunc.ReadData(ary, ref iPos, out str, 6, false, true));
            Assert.Equal("abc", str);
            Assert.Equal(42, iPos);
            Assert.True(gDataFunc.ReadData(ary, ref iPos, out ushort[] aryW, 2));
            Assert.Equal(new ushort[] { 1, 2 }, aryW);
            // A count of zero fails; the position must still be 46, where the bad byte is read
            // next.
            Assert.False(gDataFunc.ReadData(ary, ref iPos, out ushort[] aryNone, 0));

            int iBad = iPos;
            Assert.False(gDataFunc.ReadData(ary, ref iPos, out byVal));   // (0x0F ^ 0x0F) - 8 < 0
            iPos = iBad + 1;
            // Only two bytes remain, so the four-byte read fails, leaving the position unmoved and
            // the value 0.
            Assert.False(gDataFunc.ReadData(ary, ref iPos, out iVal));
            Assert.Equal((iBad + 1, 0), (iPos, iVal));
        }
        finally
        {
            // Runs even when an assert fails, so later tests don't decode with this test's keys.
            gDataFunc.InitReadDecrypt();
        }
    }

    [Fact]
    public void LightTable_ReadsItsResourceTableAndCarriesUnsetFieldsFromTheLineBefore()
    {
        // Registered before Boot so the resource is there when the table loads.
        Resources.Register("Data/LightTable", new TextAsset(
            "// name,type,num,width,height,spare\n" +
            "Fire01,1,4,64,32,0\n" +
            "Fire02,0,0,0,48,0\n" +          // zeros keep the previous line's values
            "Short,1,2\n" +                   // fewer than 6 fields: skipped
            "\n   // only a comment\n" +
            "Ice01,2,3,16,16,0 // trailing comment\n"));
        try
        {
            GameHost.Boot();   // DataMgrs creates CLightTable, whose Start loads Data/LightTable
            rLightInfo r = DataMgrs.LightTable.GetOneLightInfo("Fire02");
            // Fire02's own height is 48; its zero type, num and width take Fire01's 1, 4 and 64.
            Assert.Equal(("Fire02", 1, 4, 64, 48), (r.Name, (int)r.Type, (int)r.Num, (int)r.Width, (int)r.Height));
            r = DataMgrs.LightTable.GetOneLightInfo("Ice01");
            // The trailing comment is dropped, so the line still has its six fields.
            Assert.Equal(("Ice01", 2, 3, 16, 16), (r.Name, (int)r.Type, (int)r.Num, (int)r.Width, (int)r.Height));
            Assert.Null(DataMgrs.LightTable.GetOneLightInfo("Short").Name);
            Assert.Null(DataMgrs.LightTable.GetOneLightInfo("Missing").Name);
        }
        finally
        {
            Resources.Register("Data/LightTable", null);
        }
    }

    [Fact]
    public void ItemData_LoadsTheDownloadedTableAndTheItemGridPlacesStacksAndRemovesByItsSizes()
    {
        const ushort C_Bread = 20001, C_Raft = 48010;   // stackable; 2 x 2 in the bag, not stackable
        GameHost.BootFromContent();   // the pre-game downloads load the shipped Item.Dat
        CItemDataManager cItems = DataMgrs.ItemData;
        Assert.Equal(("Bread", 5, 2), (cItems.GetOneItem(C_Bread).Name, cItems.GetOneItem(C_Bread).Price, cItems.GetOneItem(C_Bread).SellPrice));
        Assert.Equal("Raft", cItems.GetOneItem(C_Raft).Name);
        Assert.Equal("Bread", cItems.GetOneItem(C_Bread).Name);   // through the two-slot cache
        // An unknown id gives an item with ID 0, not null.
        Assert.Equal(0, cItems.GetOneItem(45003).ID);
        Assert.True(cItems.GetCanOverlap(C_Bread));
        Assert.False(cItems.GetCanOverlap(C_Raft));

        // the bag as CUI_ItemForm makes it: 5 columns x 10 rows, stacks of 50
        CTRE_ItemGrid cGrid = CTRE_ItemGrid.Create(50, 50);
        byte byPos = 0;
        // byPos 0 lets the grid choose; it returns the quantity added and writes the head cell
        // back.
        Assert.Equal(1, cGrid.AddItemInto(C_Raft, 1, ref byPos));
        Assert.Equal(1, byPos);
        // Cells run in rows of 5 from 1, so a 2 x 2 item headed at 1 covers 1, 2, 6 and 7.
        foreach (byte byCell in new byte[] { 1, 2, 6, 7 }) Assert.Equal(1, cGrid.GetHeadIdx(byCell));
        byPos = 0;
        Assert.Equal(30, cGrid.AddItemInto(C_Bread, 30, ref byPos));
        Assert.Equal(3, byPos);                                   // past the raft
        byPos = 0;
        Assert.Equal(30, cGrid.AddItemInto(C_Bread, 30, ref byPos));
        // Stack 3 holds 30 of 50, so only 20 would fit and all 30 go to the next empty cell, 4.
        Assert.Equal(4, byPos);                                   // the first stack lacks room for all 30
        byPos = 3;
        // Given a cell, the grid tops up that stack to its cap and returns the 20 it added.
        Assert.Equal(20, cGrid.AddItemInto(C_Bread, 30, ref byPos)); // fills it to 50
        Assert.Equal(50, cGrid.ItemInfoAry[3].Quant);
        Assert.Equal(0, cGrid.CanMoveItemTo(5, C_Raft, 1));         // would run past the right column
        Assert.Equal(0, cGrid.CanMoveItemTo(46, C_Raft, 1));        // would run past the bottom row
        // Row 1 has only cell 5 free; in row 2, cells 8 and 9 have 13 and 14 free below, so the
        // first 2 x 2 room heads at 8.
        Assert.Equal(8, cGrid.FindInsPos(C_Raft, 1));
        Assert.Equal(8, cGrid.FindEmpty(C_Raft));

        Assert.False(cGrid.RemoveItem(7, 1));                      // not the head cell
        Assert.True(cGrid.RemoveItem(3, 10));
        Assert.Equal(40, cGrid.ItemInfoAry[3].Quant);
        // Removing the raft's one unit clears all four cells, so cell 1 is the first room for it
        // again.
        Assert.True(cGrid.RemoveItem(1, 1));
        foreach (byte byCell in new byte[] { 1, 2, 6, 7 }) Assert.Equal(0, cGrid.GetHeadIdx(byCell));
        Assert.Equal(1, cGrid.FindEmpty(C_Raft));
    }

    [Fact]
    public void AutoPlay_SavesItsSettingsPerPlayerAndReadsThemBackInTheCurrentAndTheOldLayout()
    {
        CGame cGame = GameHost.Boot();
        cGame.HumManage.LoginCallCreatePlayer();
        WL.InGamePlayer.ID = 987651;
        string strKey = "WLF_AutoPlay_987651";
        CAutoPlayManager cAuto = Game.Logic.Flags.AutoPlay;
        try
        {
            cAuto.Reset();
            cAuto.IsAutoFight = true;
            cAuto.IsNoFoodLeave = true;
            cAuto.ModifyCheckFlag(Game.Type.E_AutoFlags.AutoThrow, true);
            cAuto.EatIdxStart = 3;
            cAuto.EatIdxEnd = 12;
            cAuto.MaxPlayerDie = 4;
            rAdvSettingInfo rAdv = cAuto.GetAdvSettingInfo(Game.Type.E_AdvSettingKind.Pet);
            rAdv.UseOnRound = true;
            rAdv.IDList_Round[1] = new rAutoPlaySkillInfo { EIDKind = Game.Type.E_IDKind.SKill, ID = 305, EToWho = Game.Type.E_ToWho.Player };
            rAdv.HPValue = 200;
            cAuto.SetAdvSettingInfo(Game.Type.E_AdvSettingKind.Pet, rAdv);
            cAuto.SetRepairToolID(2, 777);
            cAuto.SetThrowID((int)Game.Type.E_AddiKind.Quest5, 888);
            cAuto.Save();
            string strSaved = PlayerPrefs.GetString(strKey);
            // The saved text is comma separated, with its layout version 2 first.
            Assert.StartsWith("2,", strSaved);

            // After Reset, a true IsAutoFight can only come from the saved text.
            cAuto.Reset();
            Assert.False(cAuto.IsAutoFight);
            cAuto.Load(true);
            AssertLoaded(cAuto, true);

            // version 1 had two flags fewer (AutoRepair and AutoThrow came later): they stay off
            List<string> tParts = new List<string>(strSaved.Split(','));
            tParts[0] = "1";
            // The two parts from index E_AutoFlags.Max - 1 go, and AssertLoaded(false) expects
            // AutoThrow off for this version 1 text.
            tParts.RemoveRange((int)Game.Type.E_AutoFlags.Max - 1, 2);
            PlayerPrefs.SetString(strKey, string.Join(",", tParts));
            cAuto.Load(true);
            AssertLoaded(cAuto, false);
        }
        finally
        {
            PlayerPrefs.DeleteKey(strKey);
        }
    }

    /// <summary>
    /// Only IsAutoThrow depends on whether the layout carried the newer flags.
    /// </summary>
    static void AssertLoaded(CAutoPlayManager cAuto, bool bWithNewFlags)
    {
        Assert.True(cAuto.IsAutoFight);
        Assert.True(cAuto.IsNoFoodLeave);
        Assert.False(cAuto.IsAutoWalk);
        Assert.Equal(bWithNewFlags, cAuto.IsAutoThrow);
        Assert.Equal((3, 12, 4), (cAuto.EatIdxStart, cAuto.EatIdxEnd, cAuto.MaxPlayerDie));
        rAdvSettingInfo rAdv = cAuto.GetAdvSettingInfo(Game.Type.E_AdvSettingKind.Pet);
        Assert.True(rAdv.UseOnRound);
        Assert.Equal((305, Game.Type.E_ToWho.Player), ((int)rAdv.IDList_Round[1].ID, rAdv.IDList_Round[1].EToWho));
        Assert.Equal(200, rAdv.HPValue);
        // Only the Pet setting was changed, so the Player one stays off.
        Assert.False(cAuto.GetAdvSettingInfo(Game.Type.E_AdvSettingKind.Player).UseOnRound);
        Assert.Equal(777, cAuto.GetRepairToolID(2));
        Assert.Equal(888, cAuto.GetThrowID((int)Game.Type.E_AddiKind.Quest5));
    }
}
