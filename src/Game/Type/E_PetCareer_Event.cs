namespace Game.Type
{
    /// <summary>
    /// 宠物轉職事件的子類
    /// </summary>
    public enum E_PetCareer_Event
    {
        /// <summary>
        /// HasEquip is implicitly 2 and Info_FNpcNoGrowKey is 3, so keep the order.
        /// </summary>
        Info = 1,              //轉職資訊
        HasEquip,              //身上有裝備
        Info_FNpcNoGrowKey,    //不成長宠物的轉職資訊
    }
}
