namespace Game.Type
{
    /// <summary>大型乘坐物上的一名乘員</summary>
    public struct TTrafficCrewInfo
    {
        public byte byIdx;      //座位序號
        public int iCrewID;     //乘員玩家ID 0 空位
    }

    /// <summary>
    /// 一個大型乘坐物組織 (船長與乘員)。CrewInfo 以 1 起算，座位 1 為船長，最多 C_MaxCrew 名；
    /// 使用前須呼叫 Initial。
    /// </summary>
    public struct TTrafficOrgInfo
    {
        public const int C_MaxCrew = 20;

        public int iOrgSerial;      //所屬組織
        public int iMasterID;       //船長(駕駛)玩家ID
        public ushort wTrafficID;   //乘坐物道具ID
        public byte byCrewCount;    //乘員數(含船長)
        public TTrafficCrewInfo[] CrewInfo;

        public void Initial()
        {
            iOrgSerial = 0;
            iMasterID = 0;
            wTrafficID = 0;
            byCrewCount = 0;
            // One extra slot lets seat numbers index directly from 1, and index 0 is unused.
            CrewInfo = new TTrafficCrewInfo[C_MaxCrew + 1];
            for (int i = 0; i <= C_MaxCrew; i++)
                CrewInfo[i].byIdx = (byte)i;
        }
    }
}
