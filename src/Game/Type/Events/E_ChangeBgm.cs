namespace Game.Type.Events
{
    /// <summary>
    /// 改變背景音樂結果的類別 (ResultClass)
    /// </summary>
    public enum E_ChangeBgm
    {
        MusicId = 1,        // 指定 BGM 編號
        MapDefault = 2,        // 回到地圖預設 BGM
    }
}
