namespace Game.Type
{
    /// <summary>
    /// 快遞失敗原因
    /// </summary>
    public enum E_DeliverMsg
    {
        eDelMsgNumLack = 1,        // 數量不足
        eDelMsgNotOnLine = 2,        // 對方不在線
        eDelMsgRecListFull = 3,        // 對方空間滿了
        eDelMsgRecInDugeon = 4,        // 對方在地牢進行中
        eDelMsgSourInDugeon = 5,        // 我在地牢進行中
        eDelMsgDataCompareErr = 6,        // 物件資料有錯誤
        eDelMsgInGame = 7,        // 對方在小遊戲中
        eDelMsgInBlacklist = 8,        // 對方的黑名單
    }
}
