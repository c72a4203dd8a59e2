namespace Game.Type
{
    /// <summary>
    /// 战斗类型
    /// </summary>
    public enum E_WarType
    {
        /// <summary>
        /// Implicit values run 0 to 8, with War_VS at 8.
        /// </summary>
        War_None,			/*无战争形式纪录					*/
        War_Event,			/*事件战斗，乌拉拉、地精...等等	*/
        War_PkPlayers,		/*玩家互PK						*/
        War_PkMapNPC,		/*玩家对NPC PK					*/
        War_Guest,			/*冒险者战斗(胜败逃3种结果)		*/
        War_Join,			/*对战(胜败逃 玩家生命为零的处理)	*/
        War_Server,			/*网战							*/
        War_BeQuest,        /*被搭讪战斗(12点之前搭讪回合数)*/
        War_VS,				/*大会战						*/
        /// <summary>
        /// Pinned to 14, leaving 9 to 13 unused; the members after it count upward from 15.
        /// </summary>
        War_PKAlly = 14,    /*玩家士族战					*/
        War_ChaosVS,        /*混沌战						*/
        War_BeastAtk,       /*特生兽来袭					*/
        War_MixVS,
        War_GuestForeign,   /*异世界冒险者战斗				*/
        War_JoinForeingNpc, /*异世界对战					*/
        War_Gypsy,          /* 吉普賽對戰 */  
        War_SerWorldPK,     /** 跨服戰役 **/
        War_SerPKFakePlayer,/* 跨服帮派战 (例如:吸血鬼里有桃太郎) */
        War_CooperatePK,  /* 合作對戰 */
        War_CooperatePKNpc,   /* 合作對戰NPC */
        War_StateBattle, /* 營地對戰 */
        BOSS,               /* 首領戰 (底部快捷列不隨面板移動) */

        /// <summary>
        /// Pinned to 100, well away from the counted range.
        /// </summary>
        War_OldJoin = 100,  /*旧对战战斗(纯修改界面用)		*/
    }
}
