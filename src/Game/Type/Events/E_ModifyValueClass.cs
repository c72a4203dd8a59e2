namespace Game.Type.Events
{
    /// <summary>
    /// 修改數值結果的類別 (ResultClass)
    /// </summary>
    public enum E_ModifyValueClass
    {
        MoneyMount = 1,        // 金錢/物品數量
        MissionMount = 2,        // 任務數量
        NPC_Style = 3,        // NPC 狀態
    }
}
