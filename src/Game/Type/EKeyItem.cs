namespace Game.Type
{
    /// <summary>
    /// 不可轉移的關鍵道具 ID
    /// </summary>
    public enum EKeyItem
    {
        Key_RecordBook = 34001,        // 紀錄本
    }
}
