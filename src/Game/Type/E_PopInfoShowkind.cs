namespace Game.Type
{
    /// <summary>
    /// The explicit values match the E_Itemkind numbers for the same names, such as ThrowUnit at 18
    /// and Enhance at 35.
    /// </summary>
    public enum E_PopInfoShowkind
    {
        None,
        Body,           //人物装备栏
        Equip,          //装备栏
        TradeOwnItem,	//己交易栏
        TradeOtherItem,	//他交易栏
        /// <summary>
        /// VenderBody is pinned to 6, so the value 5 is left unused.
        /// </summary>
        VenderBody = 6,		//摸摊role栏
        BookCaseSaveItem = 14,		//书柜
        ThrowUnit = 18,		//由于抛物，反抛物的格子相同,只能用此区分格子类
        BeatItem = 24,		//搓揉道具栏
        BookDeskSaveItem,	//桌子栏
        SewingItem = 28,		//手工包
        ReinforceItem = 33,		//合成道具
        Enhance = 35,		//强化栏
        TGPrize,		//宝盒
        PledgeItem,		//当物
        BankBig,		//银行
        PicnicBoxItem,			//野餐箱
        /// <summary>
        /// Pinned to 43, so the members after it count upward from 44.
        /// </summary>
        BankSmall = 43,		//(小)银行
        SaleToNpc,			//摸家
        Compound,		//化合栏
        StorageAbove,	//推物仓库
        StorageBelow,	//拉物仓库
        TrashCan,		//垃圾桶
        Repair,			//修理栏
        Dismantle,		//解体栏
        LostProperty,	//遗失物
        EquipStrong,	//装备强化栏
        BodyEquip,		//医药箱栏
        GasStorage,		//油箱
        PicnicBoxForFight,//战斗用野餐箱
        Express,		//快递栏
        StateShowItemInfo,
        ShelfItem,
        TGPrize2,
        Slotmach1, //老虎機
        Slotmach2, //老虎機2.0
        Slotmach3, //骰子機
        MarioThird, //第三個小遊戲
    }
}
