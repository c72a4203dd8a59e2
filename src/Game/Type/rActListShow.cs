/*
 * Display row for the activity list, with indexes, name, start and end time strings, status,
 * position, level limit and message.
 */
namespace Game.Type
{
    public struct rActListShow
    {
        public byte byDataIdx;
        public string Name;
        public string strStartTime;
        public string strEndTime;
        public string strStatus;
        public string strPos;
        public byte byLimitLv;
        public string Msg;
        public byte byIdx;
    }
}
