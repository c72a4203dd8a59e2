/// <summary>
/// 灵魂叶子封包的种类.
/// </summary>
public enum E_SPSend
{
    SPBOX_REQUEST = 1,
}
