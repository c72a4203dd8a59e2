using System;

namespace Game.Data
{
    /// <summary>一項材料: 道具ID 與數量</summary>
    public struct rMakingMaterial
    {
        public UInt16 MID;
        public int MQuant;
    }

    /// <summary>據點可製作的一項物品 (OrgOccupiedBattle 表一行)。材料以 1 起算，遇 MID 為 0 即止</summary>
    public class CMakingInfo
    {
        public const int C_MaxMaterial = 4;

        public UInt16 MakingID;         //製成品
        public byte IsOrgItem;          //1 只限佔領據點的組織成員製作
        public int MakingCost;          //製作費
        public int MakingQuant;         //製成數量
        public int MakingRate;          //基本成功率(%)
        /// <summary>
        /// Index 0 is unused. Slots run from 1 to C_MaxMaterial, so the array holds 5 entries.
        /// </summary>
        public rMakingMaterial[] MakingMaterials = new rMakingMaterial[C_MaxMaterial + 1];
    }
}
