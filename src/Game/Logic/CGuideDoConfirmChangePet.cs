/*
 * Asks the player in a confirm dialog whether to send a given follower NPC to fight, and counts
 * the guide finished once they confirm. The NPC id and the selected flag are static so that the
 * dialog's static callback can read them. As a result, the most recently initialized instance
 * decides the NPC, and all instances share one finished state.
 */
using System;
using UnityEngine;

using Game.Const;
using Game.Data;
using Game.Type;
using Game.Utility;

namespace Game.Logic
{
    /// <summary>
    /// 是否更換最適戰鬥寵物
    /// </summary>
    public class CGuideDoConfirmChangePet : CGuideClickDo
    {
        private static ushort m_swNpcID = 0;
        private static bool m_sbDidSelected = false;
        private string m_strAskStr;

        public override bool IsFinishGuide
        {
            get { return m_sbDidSelected; }
        }

        /// <summary>
        /// 執行創建.
        /// </summary>
        /// <param name="rSrc">來源資料</param>
        /// <returns></returns>
        public static CGuideDoConfirmChangePet Create(RGuideResult rSrc)
        {
            CGuideDoConfirmChangePet tReturn = ScriptableObject.CreateInstance<CGuideDoConfirmChangePet>();
            tReturn.DoInit(rSrc);
            return tReturn;
        }
        protected void DoInit(RGuideResult rSrc)
        {
            // Contain is cast to RResu_AskChangePet, and TargetID is narrowed to ushort by
            // Convert, which throws if the value does not fit.
            m_swNpcID = Convert.ToUInt16(((RResu_AskChangePet)rSrc.Contain).TargetID);
            m_strAskStr = ((RResu_AskChangePet)rSrc.Contain).ConfirmMsg;
            m_sbDidSelected = false;
        }

        public override void OnClickDo()
        {
            if (!CommGuideDoCheck())
                return;
            // 提示更換寵物 按確認更換.
            UIHandle.WarningMsgForm.showMsg(OnClickConfirm, null, m_strAskStr);
        }
        private static void OnClickConfirm()
        {
            // 更換巡圖戰鬥寵物(Npc.ID)
            ushort wTmp = m_swNpcID;
            // The flag is set before any lookup, so the guide counts as finished even when the
            // group form or the NPC is missing. The id is zeroed after it has been copied.
            m_sbDidSelected = true;
            m_swNpcID = 0;
            if (!UIHandle.UI_GroupForm)
                return;
            CFollowNpc tNpc = CFNpcManager.GetPlayerFNpc(wTmp);
            if (tNpc != null)
                UIHandle.UI_GroupForm.DoSetNpcGoFight(tNpc);
        }
    }
}
