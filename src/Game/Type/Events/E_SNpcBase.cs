/*
 * Byte bit flags for the base state of an NPC. All equals 7.
 */
namespace Game.Type.Events
{
    //Npc基础状态
    public enum E_SNpcBase : byte
    {
        None,

        bAppear = 1,
        bGrowAble = 2,
        bEnable = 4,

        All = bAppear | bGrowAble | bEnable,
        /// <summary>
        /// Equals bAppear | bEnable, which is 1 + 4.
        /// </summary>
        Default = 5,//出现为true、不可成长为false、开启为true
    }

}
