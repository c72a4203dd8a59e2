namespace Game.Type
{
    /// <summary>
    /// 宠物轉職封包的子類 (伺服器送來)
    /// </summary>
    public enum E_PetCareer_Kind
    {
        /// <summary>
        /// The members are implicitly 1 to 9 in declaration order, so reordering changes every
        /// code.
        /// </summary>
        PetInfo = 1,        //宠物資料
        Event,              //事件
        UpdataNpc,          //更新宠物
        UseItem,            //使用道具
        NotUse,             //不可使用
        LvLow,              //等級不足
        HasEqui,            //身上有裝備
        UpdataNoGrowNpc,    //更新不成長宠物
        NotGoFight,         //非出戰宠物
    }
}
