namespace Game.Type
{
    /// <summary>
    /// 玩家副本狀態 (Cplayer.DupStatus.Status 是 byte, 所以用常數); START is 2 as in E_DmStatus.Playing
    /// </summary>
    public static class E_PlayerDupStatus
    {
        public const byte PlayerDupStatus_INIT = 0;    //不在副本中
        public const byte PlayerDupStatus_OPEN = 1;    //已開啟(等待開始)
        public const byte PlayerDupStatus_START = 2;   //副本進行中
    }
}
