/*
 * Game machine kinds in system notice 2, numbered 1 to 11 in order, so SlotMachine is 10 and
 * Ticketmachine 11.
 */
namespace Game.Type
{
    /// <summary>
    /// 系统公告 2 中游戏机的种类.
    /// </summary>
    public enum E_SysMsg2FunDoorKind
    {
        RouletteMachine = 1,
        CatchDollsMachine,
        ColorfulMachine,
        PunchingMachine,
        Shufflemachine,
        FruitMachine,
        GoldMachine,
        PuzzleMachine,
        HitCardMachine,
        SlotMachine,
        Ticketmachine,
    }
}
