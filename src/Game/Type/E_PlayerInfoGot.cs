/*
 * Bit flags for the parts of player data that have been received. The flags combine with bitwise
 * OR.
 */
namespace Game.Type
{
    public enum E_PlayerInfoGot
    {
        Base        = 1,
        MarksSetp   = 2,
        MarksBit    = 4,
        Things      = 8,
        FollowNpc   = 0x10,
        Money       = 0x20,
        GuideData   = 0x40,
        Untensil    = 0x80,//小道具栏位(铜牌,号角...等等) 

        /// <summary>
        /// Equals 0x7F, the seven lower flags combined.
        /// </summary>
        CompleteMissionGuide = Base | MarksSetp | MarksBit | Things | FollowNpc | Money | GuideData, //不包含Untensil(小道具)
    }
}
