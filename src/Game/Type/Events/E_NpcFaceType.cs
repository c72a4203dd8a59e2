namespace Game.Type.Events
{
    /// <summary>
    /// NPC 轉向的對象 (ParameterStyle)
    /// </summary>
    public enum E_NpcFaceType
    {
        Player = 1,        // 和玩家
        Npc = 2,        // 和其他Npc
        Dir = 3,        // 朝特定方位
    }
}
