/*
 * Holds team, friend, mail, blacklist and tribe limits and codes as constants with no state. Role,
 * authority, column and position codes are small numbers, and codes from different groups share
 * values, so compare a value only with the constants of its own group.
 */
namespace  Game.Const
{
    public static class gTeamConst
    {
        //最大对话队友数
        public const int CY_MaxPartner = 3;

        public const int CY_TeamNone = 0;
        public const int CY_TeamLeader = 1;
        public const int CY_TeamMember = 2;

        public const int MaxFriend = 50;
        public const int MaxFriendUI = 51;

        /// <summary>
        /// The fixed contact codes 100 to 102 lie above MaxFriend (50) and MaxFriendUI (51).
        /// </summary>
        public const int GMFriend = 100; //系统固定联系人
        public const int GMFriend1 = 101;
        public const int GMFriend2 = 102;

        public const int C_RecommandNum = 4;

        public const int C_RandomTime = 3;

        public const byte C_CheckLvTurn1 = 30;

        //信箱数目
        public const int MaxMailBox = 50;
        //邮件收件人姓名长度与正文
        public const int MailContent = 152;

        //对方信箱满时发信限制
        public const int MailLimitTime = 10;

        //邮寄Send_Up最大数量
        public const int MailSendupMax = 50;

        //GA寄信上限
        public const int MailGmSendupMax = 20000;

        //黑名单人数上限
        public const int MaxBKListCount = 20;

        //在线，对方可见
        public const byte OnlineStatus = 0;
        //离线，对方可见
        public const byte OfflineStatus = 3;

        //部族权限数目（版面上上限为10个）
        public const byte Org_MaxAuthorityNum = 10;
        //权限编号，注意需要从1开始
        public const byte Org_Organize = 1;
        public const byte Org_InviteJoin = 2;
        public const byte Org_WarehouseView = 3;
        public const byte Org_WarehouseUse = 4;
        public const byte Org_EditEmblem = 5;
        /// <summary>
        /// Has the value 1 like Org_Organize, and Org_AtkSideColm has 4 like Org_WarehouseUse, so
        /// these column numbers and the authority numbers above overlap.
        /// </summary>
        public const byte Org_GuradNpcColm = 1;//守护守护栏位
        public const byte Org_AtkSideColm = 4;//守护进攻栏位
        public const ushort Org_GuardStoneId = 12085;//守护石



        //部族最多100个成员
        public const byte OrgMember_Max = 100;
        public const byte OrgChief_Max = 1;
        public const byte OrgSubChief_Max = 4;
        public const byte OrgStaff_Max = 95;

        public const byte OrgRule = 200;   //部規
        public const byte OrgTitle = 14;   //稱號
        //部族职位
        public const byte Org_None = 0;                  //无
        public const byte Org_Chief = 1;                 //族长
        public const byte Org_SubChief = 2;              //副族长
        public const byte Org_Staff = 3;                 //部族对员
        /// <summary>
        /// 255 is byte.MaxValue and stays apart from the position codes 0 to 3.
        /// </summary>
        public const byte Org_Error = 255;               //无部族

        public const byte Org_SuggestMax = 10; //部族建议上限
        public const byte Org_ApplyAddOrgMax = 20;
    }
}
