/*
 * Suggested org entry with serial, name, wins, member count, level, chief and apply state.
 */
namespace Game.Type
{
    public struct TNJ_SuggestOrg
    {
        public uint OrgSerialNo;
        public string OrgName;
        public int OrgWinNum;
        public int OrgMemberCount;
        public byte OrgLv;
        public string ChiefName ;
        public E_CanApplyOrg CanApplyOrg;      
    }
}
