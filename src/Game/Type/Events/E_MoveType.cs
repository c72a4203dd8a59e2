namespace Game.Type.Events
{
    /// <summary>
    /// NPC 移動方式 (ParameterStyle)
    /// </summary>
    public enum E_MoveType
    {
        Step = 1,        // 走步
        Trace = 2,        // 追蹤
        Appointed = 3,        // 指定
    }
}
