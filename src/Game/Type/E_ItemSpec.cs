namespace Game.Type
{
    /// <summary>
    /// 道具的特殊類別 (ItemData.GetSpec); CThingManage checks spec 173 before CheckNoGrowNpcCondition
    /// </summary>
    public enum E_ItemSpec
    {
        PetUpTrueLv = 173,   //達人丹
    }
}
