using System.Collections.Generic;
using Game.Type;

namespace Game.Const
{
    /// <summary>
    /// 游戏系统常数
    /// </summary>
    public static class gGameSysConst
    {
        /// <summary>
        /// 宠物转生表 [成长键 GrowKey, 栏]: 栏 2 为转生所需的星数 (星星 30025); 没有列出的成长键为 0 (不能转生).
        /// </summary>
        public static readonly int[,] GrowNpcRebornVal = NewGrowNpcRebornVal();

        static int[,] NewGrowNpcRebornVal()
        {
            int[,] aryVal = new int[256, 3];
            aryVal[1, 2] = 1;   // 成长键 1 (Npc.dat 的 Kitty 402)
            return aryVal;
        }

        /// <summary>
        /// 开放世界中属於 PK 的战斗种类.
        /// </summary>
        public static readonly List<E_FWSType> C_FWS_PKs = new List<E_FWSType>()
        {
            E_FWSType.FWS_ArenaPK, E_FWSType.FWS_5to5, E_FWSType.FWS_CityPK, E_FWSType.FWS_CityArenaPK,
            E_FWSType.FWS_Chaos5to5, E_FWSType.FWS_Mix5to5, E_FWSType.FWS_SerWorldPK,
        };

        /// <summary>
        /// 任务提示中显示说明的结果种类.
        /// </summary>
        public static readonly E_GuideResultType[] C_AllGuideDescTypes = new E_GuideResultType[]
        {
            E_GuideResultType.MarkDesc, E_GuideResultType.ChangeUIDesc,
        };

        /// <summary>
        /// 任务提示中点击执行的结果种类 (须与 gGuideMethods.CreateGuideClickDo 一致).
        /// </summary>
        public static readonly E_GuideResultType[] C_AllGuideClickTypes = new E_GuideResultType[]
        {
            E_GuideResultType.GuidePoint, E_GuideResultType.AskChangePet,
        };
    }
}
