namespace Game.Type.Events
{
    /// <summary>
    /// 對話結果的類別 (ResultClass)
    /// </summary>
    public enum E_ResultWothTalk
    {
        SelfTalk = 1,        // 自言自語
        MustTalk = 2,        // 必定對話
    }
}
