/// <summary>
/// 付费小游戏的种类 (CSportManage.Sport_Kind, 0 表示不在游戏中, 1~N 亦为 PayGameInfos 的索引;
/// 夹娃娃机为 7, CUI_CatchDollsForm 以 7 取费用)
/// </summary>
public enum E_PayMiniGameCode : byte
{
    NONE = 0,
    RunForMoney = 1,    //CUI_PokeGame
    RabbitGame = 2,     //CUI_RouteHappyForm
    SlotMach1 = 3,
    SlotMach2 = 4,
    SlotMach3 = 5,
    MarioForm3 = 6,
    CatchDolls = 7,
}
