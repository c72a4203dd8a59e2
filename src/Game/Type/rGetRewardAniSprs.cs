/*
 * Pairs a ushort item ID with its UI sprite and its COnePumpItem component.
 */
using Game.Utility;
namespace Game.Type
{
    public struct rGetRewardAniSprs
    {
        public ushort uID;
        public UISprite Itemsprs;
        public COnePumpItem PumpMono;
    }
}
