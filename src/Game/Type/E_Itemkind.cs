namespace Game.Type
{
    /// <summary>
    /// Values are implicit and run from zero, so the position of each member is its number;
    /// inserting one in the middle renumbers every later kind.
    /// </summary>
    public enum E_Itemkind
    {
        None,
        Body,           //人物装备栏
        Equip,          //装备栏
        TradeOwnItem,	//己交易栏
        TradeOtherItem,	//他交易栏
        HotKey,         //快捷栏
        VenderBody,		//摸摊role栏
        Vender,			//摊位栏
        WareLeft,		//储存左
        WareRight,		//储存右
        backpack,       //背包
        GarageSpace,    //蛋车
        ShellEggMachine,//蛋机
        BigCupboardSaveItem,	//大柜子
        BookCaseSaveItem,		//书柜
        ThingGrid25,			//随行物
        CarCaseSaveItem,		//置物车
        MethodKey,              //配方按钮(装备强化用)
        /// <summary>
        /// Throwing and reverse-throwing use the same slot, so only this kind tells those cells
        /// apart.
        /// </summary>
        ThrowUnit,		/*由于抛物，反抛物的格子相同,只能用此区分格子类*/
        Park,           //停车场
        CampKind,       //野营
        FixTraffic,     //交通工具(只在修改界面用)
        IceBox,			//冰箱
        Forage,			//出征备粮
        BeatItem,		//搓揉道具栏
        BookDeskSaveItem,	//桌子栏
        StallCaseItem,	//摊位柜
        ReferItem,		//官方道具
        SewingItem,		//手工包
        PackingItem,		//包装素材栏
        ArticleItem,			//拓印味道栏
        ReduceItem,			//减味栏
        CachetItem,		//素材印章加工
        ReinforceItem,		//合成道具
        Capsule,		//特效透明栏
        Enhance,		//强化栏
        TGPrize,		//宝盒
        PledgeItem,		//当物
        Bank,			//银行
        PicnicBoxItem,			//野餐箱
        ExpBoxItem,				//传承箱
        GECItem,				//交换物
        StroeTankItem,			//油箱
        /// <summary>
        /// The members after this one continue the implicit count, so new kinds belong at the end
        /// of the list.
        /// </summary>
        SmallCupboardSaveItem	//小柜子
        , RetainFurniture		//家具暂留箱
        , StoreBox				//推销箱	
        , MedicalBox			//医药箱
        , PotionBox				//药瓶柜
        , EnhaceItem			//特殊强化栏
        , Express				//快递栏
        , ThrowForm				//抛道具窗口栏
        , StateMakingItem
        , StateMaterialItem
        , ShelfItem
        , Slotmach1             //老虎機
        , Slotmach2             //老虎機2.0
        , Slotmach3             //骰子機
        , PuzzleGame            //拼图游戏
    }
}
