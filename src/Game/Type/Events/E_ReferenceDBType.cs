namespace Game.Type.Events
{
    /// <summary>
    /// 介面語句參照的資料種類 (DBStyle)
    /// </summary>
    public enum E_ReferenceDBType
    {
        TalkData = 1,        // 訪查對話語法
        ItemGrio = 2,        // 訪查物品語法
    }
}
