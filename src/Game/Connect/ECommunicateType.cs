namespace Game.Connect
{
    /// <summary>
    /// NonPlayerChar.ALLIANCE_SECRETARY 之下的子類別
    /// </summary>
    public enum ECommunicateType
    {
        AS_CALL_DUNGEON_CREAT_LIST = 1,        // 要求副本創造列表
        AS_CALL_DUNGEON_CHANGE = 2,        // 副本設定變更
        AS_DUNGEON_MEMBER_CHANGE = 3,        // 副本成員變更
    }
}
