namespace Game.Type.Combat
{
    /// <summary>
    /// 戰鬥中 NPC 的類別 (NpcData.NpcKind)
    /// </summary>
    public enum E_FightNpcKind
    {
        CALL_PET = 1,   //召喚的宠物
        SKILL = 2,      //技能產生的 NPC
    }
}
