using UnityEngine;

namespace Game.Const
{
    public static class gWorldPkConst
    {
        /// <summary>
        /// 确定按钮图片
        /// </summary>
        public const string C_BtnConfirmSpr = "BigConfirm";
        /// <summary>
        /// 领取奖励
        /// </summary>
        public const string C_BtnGetRewardSpr = "Btn_GetReward";
        /// <summary>
        /// 宝箱清除规则
        /// </summary>
        public const string C_TreasureResetRule = "[FFFFFFFF](每6小时自动清除一个已开启宝箱)";
        /// <summary>
        /// 倒计时n时n分后
        /// </summary>
        public const string C_TreasureResetTimeStr = "[FFFF00FF]{0}时{1:D2}分[FFFFFFFF]后自动清除一个已开启宝箱";
        /// <summary>
        /// 倒计时n秒后
        /// </summary>
        public const string C_TreasureResetTimeinSeconds = "[FFFF00FF]{0}秒[FFFFFFFF]后自动清除一个已开启宝箱";

        /// <summary>
        /// 倒数n时n分后 >=60分
        /// </summary>
        public const string C_NewTreasureResetTimeStr = "自动清除宝箱 : {0}小时{1:D2}分后";
        /// <summary>
        /// 倒计时n秒后 &lt;60秒
        /// </summary>
        public const string C_NewTreasureResetTimeinSeconds = "自动清除宝箱 : {0}秒后";
        /// <summary>
        /// 主动清除宝箱需要保留的注能点
        /// </summary>
        public const int C_ResetTreasureNeedSavePoint = 5;
        /// <summary>
        /// 前X00的每页实现数量
        /// </summary>
        public const int C_TopX00EveryPageShowNum = 4;
        /// <summary>
        /// 战绩回顾前300的每页实现数量
        /// </summary>
        public const int C_ReviewTop300EveryPageShowNum = 5;
        /// <summary>
        /// 前100部族每页实现数量
        /// </summary>
        public const int C_ReviewTop100OrgEveryPageNum = 5;
        /// <summary>
        /// 战绩回顾条件
        /// </summary>
        public const int C_Top100 = 100;
        public const int C_Top300 = 300;

    }
}
