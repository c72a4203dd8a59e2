namespace Game.Type.Events
{
    /// <summary>
    /// NPC 狀態修改方式 (ParameterStyle)
    /// </summary>
    public enum E_NpcModify
    {
        LetLeave = 1,        // 讓跟隨 NPC 離隊
        Trace = 2,        // 追蹤
        Hide = 3,        // 隱藏
        AppearEx = 4,        // 出現
        ForceStep = 5,        // 強制走步
    }
}
