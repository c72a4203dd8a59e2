namespace Game.Type
{
    /// <summary>
    /// 玩家副本狀態 (Cplayer.DupStatus.Status)，副本開始時伺服器設為 2
    /// </summary>
    public enum E_DmStatus : byte
    {
        Playing = 2,    // 副本進行中
    }
}
