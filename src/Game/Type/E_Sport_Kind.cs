namespace Game.Type
{
    /// <summary>
    /// 付费小游戏种类 (与 E_PayMiniGameCode 同值)
    /// </summary>
    public enum E_Sport_Kind : byte
    {
        Sport_Gacha_Certificate = E_PayMiniGameCode.RabbitGame,     //CUI_RouteHappyForm 的抽奖
    }
}
