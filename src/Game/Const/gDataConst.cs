using System.Collections.Generic;

namespace Game.Const
{
    /// <summary>
    /// 资料读取用的关键字与常数
    /// </summary>
    public static class gDataConst
    {
        /// <summary>
        /// 任务提示的条件关键字, 依序对应 E_GuideConditionType 1 ~ 16 (ConditionNameToType 以索引 + 1 转换).
        /// 以 IndexOf 依序寻找, 所以前面的关键字不可包含在後面的关键字中.
        /// </summary>
        public static readonly string[] C_KeyWords_Cond_Main = new string[]
        {
            "#Mark", "#Item", "#Lv", "#NonePet", "#Pet", "#Traffic", "#Fur", "#Gold", "#Money",
            "#BeenScene", "#NotNowScene", "#NowScene", "#InnPet", "#CampPet", "#NoInnPet", "#NoCampPet",
        };

        /// <summary>
        /// 任务提示的结果关键字, 依序对应 E_GuideResultType 1 ~ 5.
        /// </summary>
        public static readonly string[] C_KeyWords_Resu = new string[]
        {
            "#ShowOnUI", "#MarkDesc", "#ChangeUIDesc", "#GuidePoint", "#AskChangePet",
        };

        /// <summary>
        /// 比较运算符号, 依序对应 E_ValueCompareType 1 ~ 7. 两个字元的符号排在其所含的单一符号之前.
        /// </summary>
        public static readonly string[] C_KeyWords_Opr = new string[]
        {
            "!=", ">=", "<=", "~", "=", ">", "<",
        };

        /// <summary>
        /// 物品条件的子关键字: 0 为数量检查.
        /// </summary>
        public static readonly string[] C_KeyWords_Cond_ItemSub = new string[] { "#Quant" };

        /// <summary>
        /// 任务标记条件的子关键字: 0 为步骤检查, 1 为是否完成.
        /// </summary>
        public static readonly string[] C_KeyWords_Cond_MarkSub = new string[] { "#Step", "#Finished" };

        /// <summary>
        /// 温泉场景的编号. 这里没有场景资料, 所以是空的.
        /// </summary>
        public static readonly List<ushort> C_ArySpringIdList = new List<ushort>();
    }
}
