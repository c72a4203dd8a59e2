namespace Game.Connect
{
    /// <summary>
    /// 物品/戰鬥/生產封包的主類別與子類別 (SedMessage 的前兩個位元組); 子類別的值在各主類別之下重複使用
    /// </summary>
    public enum E_Connect
    {
        CM_PlayerThing = 156,        // 主類別: 玩家物品
        CM_Battle = 157,        // 主類別: 戰鬥
        CM_Production = 158,        // 主類別: 生產
        CM_GridSwapGrid = 1,        // 物品格互換
        CM_MoveItem = 2,        // 移動物品
        CM_UsePrivilegeTool = 3,        // 使用特權道具
        CM_UseThing = 4,        // 使用物品
        CM_UseItemByAssessChoice = 5,        // 依鑑定選擇使用物品
        CM_ThrowItem = 6,        // 丟棄物品
        CM_ThrowItem2 = 7,        // 丟棄物品(確認後)
        CM_StatsHelperUse = 8,        // 對主角使用狀態輔助道具
        CM_StatsHelperUse_FNpc = 9,        // 對跟隨NPC使用狀態輔助道具
        CM_UseTranPetItem = 10,        // 使用轉寵物品
        CM_CampFunc = 1,        // CM_Battle 之下: 營地功能
        CM_RecipeMake_GPSLvup = 1,        // CM_Production 之下: 配方製作/GPS升級
    }
}
