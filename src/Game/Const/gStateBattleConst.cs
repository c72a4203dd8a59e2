namespace Game.Const
{
    /// <summary>
    /// These byte codes are result and message values in state-battle packets, so they have to
    /// match what the server sends.
    /// </summary>
    public static class gStateBattleConst
    {
        /// <summary>
        /// 最大占领夺取
        /// </summary>
        public const byte C_MaxOccupiedNum = 5;
        /// <summary>
        /// 获胜
        /// </summary>
        public const byte C_StateBattleWin = 1;
        /// <summary>
        /// 失败
        /// </summary>
        public const byte C_StateBattleLose = 2;
        /// <summary>
        /// 战国检查结果：成功
        /// </summary>
        public const byte C_CheckOrganResult_Success = 0;
        /// <summary>
        /// 战国检查结果：没有加入组织标示
        /// </summary>
        public const byte C_CheckOrganResult_NoOrg = 1;
        /// <summary>
        /// 加入组织未满7天
        /// </summary>
        public const byte C_CheckOrganResult_OrgLessThan7Days = 2;
        /// <summary>
        /// 加入组织未满15人
        /// </summary>
        public const byte C_CheckOrganResult_OrgLessThan15Peoples = 3;
        /// <summary>
        /// 比赛已结束
        /// </summary>
        public const byte C_CheckOrganResult_ActivityOver = 4;
        /// <summary>
        /// 告知客户端已经报名过了。（能角色在有其他组织的要退出自己原来的组织，所以需知客户端已经报名过了）
        /// </summary>
        public const byte C_CheckOrganResult_BecameMember = 5;
        /// <summary>
        /// 未知错误
        /// </summary>
        public const byte C_CheckOrganResult_UnKnowError = 6;
        /// <summary>
        /// 角色加入团队不满一个小时
        /// </summary>
        public const byte C_CheckOrganResult_JoinOrganNoOneDay = 7;
        /// <summary>
        /// 组织中有人加入部族未满一个小时
        /// </summary>
        public const byte C_CheckOrganResult_MemberJoinOrganNoOneDay = 8;
        /// <summary>
        /// 检查中
        /// </summary>
        public const byte C_CheckOrganResult_CheckIng = 9;
        /// <summary>
        /// 已逃跑
        /// </summary>
        public const byte C_CheckOrganResult_OverEscape = 10;
        /// <summary>
        /// 没有参加最后一场比赛的，不能加入组织
        /// </summary>
        public const byte C_CheckOrganResult_OverJoin = 11;
        /// <summary>
        /// 等级不足50级(玄商需求)
        /// </summary>
        public const byte C_CheckOrganResult_LvLimit = 12;


        /// <summary>
        /// 战国系统信息类型：角色忙
        /// </summary>
        public const byte C_StateMsgKind_IsBusy = 1;
        /// <summary>
        /// 战国系统信息类型：目标角色忙
        /// </summary>
        public const byte C_StateMsgKind_TargetIsBusy = 2;
        /// <summary>
        /// 战国系统信息类型：详细查看时等待结果通知
        /// </summary>
        public const byte C_StateMsgKind_WattingResult = 3;
        /// <summary>
        /// 活动未开启
        /// </summary>
        public const byte C_StateMsgKind_ActivityNoOpen = 4;
        /// <summary>
        /// 角色失败次数已达上限
        /// </summary>
        public const byte C_StateMsgKind_SelfOverLostCount = 5;
        /// <summary>
        /// 队伍失败次数已达上限
        /// </summary>
        public const byte C_StateMsgKind_TeamOverLostCount = 6;
    }
}
