/*
 * Codes for event object classes, from All 0 to LeadGroup 11.
 */
namespace Game.Type.Events
{
    public enum E_ClsType : int
    {
        All = 0,
        Npc = 1,
        Door = 2,
        Mine = 3,
        Goods = 4,
        Event = 5,
        Itr = 6,
        Battle = 7,
        Cvy = 8,
        Group = 9,
        LeadEve = 10,
        LeadGroup = 11,
        /// <summary>
        /// Shares the value 11 with LeadGroup, so Num is the highest code and not one past it.
        /// </summary>
        Num = 11
    }
}
