/// <summary>
/// 伺服器送往客戶端的封包子類別
/// </summary>
public static class S2CProto
{
    /// <summary>
    /// 交換卡 (CExchangeCardManager.RevServerPacket) 的子類別
    /// </summary>
    public enum SubFunc : byte
    {
        SC_SendExchangeCardInfo = 1,    // 交換卡資訊
        SendMsg = 2,                    // 訊息
        SC_OpenExchangeForm = 3,        // 開啟交換介面
    }
}
