/*
 * Org list row with serial, name, wins, member count, level, chief and a flag for a sent
 * application.
 */
namespace Game.Type
{
    public struct T_OrganWin
    {
        public uint OrgSerialNo;
        public string OrgName;
        public int OrgWinNum;
        public int OrgMemberCount;
        public byte OrgLv;
        public string ChiefName ;
        public bool IsSendApply;      
    }
}
