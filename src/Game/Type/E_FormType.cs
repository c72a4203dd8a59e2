namespace Game.Type
{
    /// <summary>
    /// 界面功能类型
    /// </summary>
    public enum E_FormType : int
    {
        /// <summary>
        /// Values run from zero in declaration order, so inserting a member shifts every later
        /// value; append new kinds at the end.
        /// </summary>
        None,   //无功能
        Equip,      //装备栏
        Compound,       //化合栏
        SaleToNpc,      //卖物给npc
        BankDown, //银行(推)
        BankAbove,//银行(拉)
        Skill,      //技能栏
        StorageAbove, //道具仓库(拉)
        Storage5,     //道具仓库(5格)
        Storage10,     //道具仓库(10格)
        Storage15,     //道具仓库(15格)
        Storage20,     //道具仓库(20格)
        Storage50,     //道具仓库(50格)
        BeatItem,      //搓揉道具栏
        SewingKit,    // 手工包
        TradeItem,    //交换栏
        HotKey,      //快捷栏
        BookCase,      //柜子栏
        BookDesk,      //桌子栏
        PledgeBox,      //当铺箱栏
        EquipStrong,     //强化栏
        Carcase,//解剖栏
        Apron,//抛弃物围裙栏
        PicnicBox,     //野餐箱栏
        Express,     //快递栏
        AutoPlayThrowForm,
        VenderForm,  //摊位栏
        RouteHappyForm,
        RouteHappyForm2,
        /// <summary>
        /// The three machine members are listed in the same order in the item and pop-info enums.
        /// </summary>
        Slotmach1, //老虎機
        Slotmach2, //老虎機2.0
        Slotmach3, //骰子機
        PuzzleGameForm,
    }
}
