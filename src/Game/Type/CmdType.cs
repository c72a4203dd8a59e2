namespace Game.Type
{
    /// <summary>
    /// 付費小遊戲的封包類別
    /// </summary>
    public enum CmdType
    {
        STATUS_SPORT = 1,   //運動狀態 (子類為小遊戲編號)
    }
}
