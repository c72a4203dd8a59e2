namespace Game.Connect
{
    /// <summary>
    /// 封包主類型 (自動戰鬥表單 CUI_AutoPlayForm 送出)
    /// </summary>
    public enum GameMessageKind : byte
    {
        AutoPlay = 107,     // 自動戰鬥 (子類型見 GameMessageType)
    }
}
