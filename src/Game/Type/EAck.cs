namespace Game.Type
{
    /// <summary>
    /// 伺服器對付費小遊戲減點的回覆
    /// </summary>
    public enum EAck
    {
        /// <summary>
        /// These are the server's reply codes, so the numbers must not change.
        /// </summary>
        ACK_SUCCESS = 0,        //成功
        ACK_SUBPOINT_FAIL = 1,  //減點失敗 (綠鑽不足)
    }
}
