namespace Game.Type
{
    /// <summary>
    /// 傳送道具種類 (Cplayer.ToolsKind); CUI_TransferForm 以 1,2 與 3 區分開放地點
    /// </summary>
    public enum E_ToolKind
    {
        MiniTransfer = 1,        // 迷你傳送器
        AlderflyShell = 2,        // 赤楊蝶殼
        DimensSeal = 3,        // 次元印記, 只能到已到過的地點
    }
}
