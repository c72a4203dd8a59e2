using Xunit;

public class TMD5Tests
{
    [Fact]
    public void ToMD5_GivesThe32UpperHexDigitsOfTheUtf8Hash()
    {
        // the sign that the web calls append is the MD5 of the UTF-8 text, two upper-case digits a byte
        Assert.Equal("900150983CD24FB0D6963F7D28E17F72", "abc".ToMD5());
        Assert.Equal("D41D8CD98F00B204E9800998ECF8427E", new byte[0].ToMD5());
    }
}
