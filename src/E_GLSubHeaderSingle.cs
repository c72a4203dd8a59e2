/// <summary>
/// 寻宝抽奖 (CUI_RouteHappyForm.RevPacket) 的子功能
/// </summary>
public enum E_GLSubHeaderSingle : byte
{
    /// <summary>
    /// Values 1 to 3 follow position; inserting a member shifts later ones.
    /// </summary>
    TreasureHuntPlate = 1,                          //转盘结果
    SP_Treasure_Hunt_Lottery,                       //抽奖
    SP_Treasure_Hunt_Item_Instance_Information,     //抽奖道具排序
}
