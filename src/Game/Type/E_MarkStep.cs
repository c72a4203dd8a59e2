namespace Game.Type
{
    /// <summary>
    /// 任務步驟 (步驟從 1 起算)
    /// </summary>
    public enum E_MarkStep
    {
        Begin = 1,  //第一步
    }
}
