namespace Game.Type.Role
{
    public enum E_HumKind : byte
    {
        /// <summary>
        /// Byte-backed; the values are implicit, so new kinds belong at the end.
        /// </summary>
        None,
        Player,
        Players,
        MapNpc,
        FollowNpc,
        SceneElm,
        GarNpc,				//蛋机
        MineNpc,
        OwnerNpc,
        Divide,//巴尔布瓦	
        /// <summary>
        /// These characters use an 80 by 80 size.
        /// </summary>
        WPlayers,			//带动作人物规格（80*80）
        Soldier,
        Machine,
        CtrlMach,			//可控制机械(醫生的機器人)
        AutoFollow,			//可自动跟随物件
        CtrlSold,			//可控制由死掉复活的玩家
        ForeignNpc,         //异世界Boss专用
        MazeBlock,			//迷宮專用物件
        HomeFur,                //家具擺設
        Traffic,			//交通工具
        Camp,               //野营
		/// <summary>
		/// HomePillar comes after GdThing with the next value.
		/// </summary>
		GdThing            ////随行物
        ,HomePillar
    }
}
