using System;
using Game.Connect;
using Xunit;

public class CBaseConnectTests
{
    [Fact]
    public void IntAndWord_AreLittleEndianOneCharAByte_AndRoundTrip()
    {
        // Least significant byte first, one char per byte: 0x01020304 becomes chars 4, 3, 2, 1.
        Assert.Equal("\u0004\u0003\u0002\u0001", CBaseConnect.IntToChar(0x01020304));
        Assert.Equal(-1, CBaseConnect.CharToInt(CBaseConnect.IntToChar(-1), 0));
        // The offset skips the two-char prefix, and int.MinValue comes back intact, so the sign
        // bit survives.
        Assert.Equal(int.MinValue, CBaseConnect.CharToInt("xx" + CBaseConnect.IntToChar(int.MinValue), 2));
        Assert.Equal("\u0034\u0012", CBaseConnect.WordToChar(0x1234));
        Assert.Equal((ushort)0xFFFE, CBaseConnect.CharToWord("a" + CBaseConnect.WordToChar(0xFFFE), 1));
        Assert.Equal(0xF0E0D0C0u, CBaseConnect.CharToDWord(CBaseConnect.DWordToChar(0xF0E0D0C0u), 0));
    }

    [Fact]
    public void CharToInt_ReturnsZeroOnAShortTailOrAWideChar()
    {
        // the length check is on the whole string: a short tail is caught and gives 0
        Assert.Equal(0, CBaseConnect.CharToInt("\u0001\u0002\u0003\u0004\u0005", 3));
        // A char above 0xFF can't stand for one byte, so the read gives 0 rather than a clipped
        // value.
        Assert.Equal(0, CBaseConnect.CharToInt("\u0100\u0000\u0000\u0000", 0));
        // The word reader has no such guard, so a tail one char short surfaces as the index
        // exception.
        Assert.Throws<IndexOutOfRangeException>(() => CBaseConnect.CharToWord("\u0001\u0002\u0003", 2));
    }

    [Fact]
    public void Float_TravelsAsAnEightCharDouble()
    {
        // A float is widened to a double on the wire, hence eight chars.
        string str = CBaseConnect.FloatToChar(1.5f);
        Assert.Equal(8, str.Length);
        Assert.Equal(1.5f, CBaseConnect.CharToFloat(str, 0));
        // Fewer than eight chars gives 0.
        Assert.Equal(0f, CBaseConnect.CharToFloat("\u0001\u0002", 0));
        Assert.Equal(-2.25, CBaseConnect.CharToDouble(CBaseConnect.DoubleToChar(-2.25), 0));
    }

    [Fact]
    public void PacketReadOne_ReadsFieldsInTurnAndMovesThePosition()
    {
        // Fixed widths are int 4 + word 2 + byte 1 + bool 1 + float 8, so 16 chars come before the
        // name, as checked below.
        string strPacket = CBaseConnect.IntToChar(-7) + CBaseConnect.WordToChar(513) + CBaseConnect.ByteToChar(9)
            + CBaseConnect.BoolToChar(true) + CBaseConnect.FloatToChar(0.5f) + "name" + "\u0001\u00ff"
            + CBaseConnect.DoubleToChar(3.0);
        int iPos = 0;
        Assert.Equal(-7, CBaseConnect.PacketReadOne<int>(strPacket, ref iPos));
        Assert.Equal((ushort)513, CBaseConnect.PacketReadOne<ushort>(strPacket, ref iPos));
        Assert.Equal((byte)9, CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos));
        Assert.True(CBaseConnect.PacketReadOne<bool>(strPacket, ref iPos));
        Assert.Equal(0.5f, CBaseConnect.PacketReadOne<float>(strPacket, ref iPos));
        Assert.Equal(16, iPos);
        // Strings and byte arrays carry no length of their own, so the caller passes it.
        Assert.Equal("name", CBaseConnect.PacketReadOne<string>(strPacket, ref iPos, 4));
        Assert.Equal(new byte[] { 1, 255 }, CBaseConnect.PacketReadOne<byte[]>(strPacket, ref iPos, 2));
        Assert.Equal(3.0, CBaseConnect.PacketReadOne<double>(strPacket, ref iPos));
        Assert.Equal(strPacket.Length, iPos);
    }

    [Fact]
    public void PacketReadOne_ErrorPaths()
    {
        // a type that the reader doesn't map gives its default and leaves the position alone
        int iPos = 0;
        Assert.Equal(0L, CBaseConnect.PacketReadOne<long>(CBaseConnect.IntToChar(5), ref iPos));
        Assert.Equal(0, iPos);
        // a string past the end is caught: default, position unmoved
        Assert.Null(CBaseConnect.PacketReadOne<string>("ab", ref iPos, 5));
        Assert.Equal(0, iPos);
        // only 1 reads as true
        iPos = 0;
        Assert.False(CBaseConnect.PacketReadOne<bool>("\u0002", ref iPos));
        // an unlisted type in the untyped form gives null and doesn't move
        iPos = 0;
        Assert.Null(CBaseConnect.PacketReadOne("abcd", E_PacketReadType.eString, ref iPos));
        Assert.Equal(0, iPos);
    }

    [Fact]
    public void XOR_MasksAndUnmasks_AndRefusesACountPastTheEnd()
    {
        byte[] buf = { 1, 2, 3 };
        CBaseConnect.XORByteArray(ref buf, 0x5A);
        CBaseConnect.XORByteArray(ref buf, 0x5A);
        Assert.Equal(new byte[] { 1, 2, 3 }, buf);
        // The count limits the mask to the first byte: 1 ^ 0xFF = 254.
        CBaseConnect.XORByteArray(ref buf, 0xFF, 1);
        Assert.Equal(new byte[] { 254, 2, 3 }, buf);
        // A count past the end throws before any byte is changed, as the next line checks.
        Assert.Throws<IndexOutOfRangeException>(() => CBaseConnect.XORByteArray(ref buf, 1, 4));
        Assert.Equal(new byte[] { 254, 2, 3 }, buf);
        Assert.Equal('a', CBaseConnect.XORChar(CBaseConnect.XORChar('a', 7), 7));
    }
}
