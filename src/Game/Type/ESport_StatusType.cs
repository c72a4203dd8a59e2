namespace Game.Type
{
    /// <summary>
    /// 離開運動時送出的結果值 (SedCloseSport() sends 0)
    /// </summary>
    public enum ESport_StatusType
    {
        SSTAT_CLOSE = 0,    //關閉
    }
}
