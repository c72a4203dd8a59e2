/*
 * Record of one player applying to join an org, with ID, name, looks, level, element and job.
 */
namespace Game.Type
{
    public struct TNJ_ApplyJoinOrgInfo
    {
        public int ID;
        public string Name;
        public byte Sex;
        public byte HeadStyle;
        public int Pall1;
        public int Pall5;
        public byte Lv;
        public byte Element;
        public E_CareerType Job;
    }
}
