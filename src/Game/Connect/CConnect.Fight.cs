/*
 * Maps incoming packets, by main type and subtype, onto the receivers for fights, events, the inn,
 * lantern riddles, auto repair and paid mini-games, using On and RegisterHandler calls made inside
 * RegisterFightHandlers. Each On handler gets the packet string and a read position that advances
 * as it reads, and passes both on so the receiver continues from there. Several handlers first
 * read one more byte and branch on it. The three slot machines share RevSlotmach, which does that
 * branching for whichever form it is given.
 */
using System;
using Game.Logic;

namespace Game.Connect
{
    /// <summary>
    /// 戰鬥, 事件, 小遊戲, 活動的接收處理者 (依主類型與子類型; 處理者收到的封包位置 0 為子類型)
    /// </summary>
    public partial class CConnect
    {
        /// <summary>
        /// As a partial method, this body takes effect only where another part of CConnect calls
        /// RegisterFightHandlers, and that call is where all of these registrations happen.
        /// </summary>
        partial void RegisterFightHandlers()
        {

            #region 戰鬥
            // 戰鬥開始: 答覆事件戰鬥 (CEventManage.RunResult_case_Fight 送出 11/1), 觀戰 / 加入 (CBasePlayer.OnClickPlayer 送出 11/2),
            // PK (CUI_ClickPlayer.PKPlayer 送出 81/1 = E_ConnectOpCode.AttackBattleChange / E_AttackBattleChangeType.AskBattle)
            On(11, 1, (string s, ref int iPos) => WL.GameManager.FightManage.RevStartFight(s, ref iPos));
            // Subtypes 1 and 2 of type 11 both go to RevStartFight, so event fights and watching
            // or joining must use one start-of-fight layout.
            On(11, 2, (string s, ref int iPos) => WL.GameManager.FightManage.RevStartFight(s, ref iPos));
            // The PK start is keyed by enum casts instead of literals, so its numbers follow
            // E_ConnectOpCode and E_AttackBattleChangeType.
            On((byte)Game.Type.E_ConnectOpCode.AttackBattleChange, (byte)Game.Type.E_AttackBattleChangeType.AskBattle,
                (string s, ref int iPos) => WL.GameManager.FightManage.RevStartFight(s, ref iPos));
            // 41 = COb.CLIENT_PACKAGE.CS_FIGHTING, 子類型同送出的 CFightManager.C_FightKind_* (7, 8 換人屬組隊)
            On((byte)COb.CLIENT_PACKAGE.CS_FIGHTING, CFightManager.C_FightKind_Attack, (string s, ref int iPos) => WL.GameManager.FightManage.RevFighterAction(s, ref iPos));
            // Attack and item use share RevFighterAction, so both action packets are read with one
            // layout, while flee, end of choosing and equipment refresh each have their own
            // receiver.
            On((byte)COb.CLIENT_PACKAGE.CS_FIGHTING, CFightManager.C_FightKind_UseItem, (string s, ref int iPos) => WL.GameManager.FightManage.RevFighterAction(s, ref iPos));
            On((byte)COb.CLIENT_PACKAGE.CS_FIGHTING, CFightManager.C_FightKind_Flee, (string s, ref int iPos) => WL.GameManager.FightManage.RevFlee(s, ref iPos));
            On((byte)COb.CLIENT_PACKAGE.CS_FIGHTING, CFightManager.C_FightKind_ChooseOver, (string s, ref int iPos) => WL.GameManager.FightManage.RevNewRound(s, ref iPos));
            On((byte)COb.CLIENT_PACKAGE.CS_FIGHTING, CFightManager.C_FightKind_RefreshEquip, (string s, ref int iPos) => WL.GameManager.FightManage.RevRefreshEquip(s, ref iPos));
            // 41/9 戰鬥結束: 無送出的要求, 未用的編號
            On((byte)COb.CLIENT_PACKAGE.CS_FIGHTING, 9, (string s, ref int iPos) => WL.GameManager.FightManage.RevFightEnd(s, ref iPos));
            // 41/10 主角的技能 [word 技能][byte 等級] (Cplayer.SetAttr 的 E_AttrKind.Skill; 技能簿與戰鬥技能表依此列出):
            // 無送出的要求, 未用的編號
            On((byte)COb.CLIENT_PACKAGE.CS_FIGHTING, 10, (string s, ref int iPos) =>
            {
                // The word is read first and then the byte, and iPos advances past each one, but
                // SetAttr takes the level before the skill ID.
                ushort wSkillID = CBaseConnect.PacketReadOne<ushort>(s, ref iPos);
                byte byLv = CBaseConnect.PacketReadOne<byte>(s, ref iPos);
                // With no player, both fields are still read, so iPos ends past them and the data
                // is dropped.
                if (WL.InGamePlayer != null) WL.InGamePlayer.SetAttr(Game.Type.E_AttrKind.Skill, byLv, wSkillID);
            });
            #endregion

            #region 事件 (150 = CMDActive.Active)
            // 事件結果: 答覆送出的 ActiveAction 1 ~ 5 與 N_ServerEvent.EG_Click_Event (6), 同一子類型 (RevNormalEventResult 自位置 1 讀起)
            for (byte byKind = (byte)Game.Type.Events.ActiveAction.SerfaceBtnOK; byKind <= (byte)Game.Type.Events.N_ServerEvent.EG_Click_Event; byKind++)
            {
                // This overload takes a delegate without iPos, so the receiver gets only the
                // string. Because the loop bound is inclusive, EG_Click_Event's value is the last
                // subtype registered. That bound must stay below 255, because byKind is a byte.
                RegisterHandler((byte)Game.Type.Events.CMDActive.Active, byKind, delegate (string s) { WL.GameManager.EventManage.RevNormalEventResult(s); });
            }
            // 以下無送出的要求, 未用的編號 7 ~ 12, 20 ~ 25
            On(150, 7, (string s, ref int iPos) => WL.GameManager.EventManage.RevEveChangeScene());
            // Like subtype 7, subtypes 8, 9 and 11 pass neither s nor iPos, so any bytes after the
            // subtype are not read.
            On(150, 8, (string s, ref int iPos) => WL.GameManager.EventManage.RevSerEndEvent());
            On(150, 9, (string s, ref int iPos) => WL.GameManager.EventManage.RevSerControlEveProcess());
            On(150, 10, (string s, ref int iPos) => WL.GameManager.EventManage.RevSetExceptKind(s, ref iPos));
            On(150, 11, (string s, ref int iPos) => WL.GameManager.EventManage.RevShowActiveTipMsg());
            On(150, 12, (string s, ref int iPos) => WL.GameManager.EventManage.ResultMsg(s, ref iPos));
            // Subtypes 20 and 21 are called without any check, unlike 22 to 25.
            On(150, 20, (string s, ref int iPos) => CActivityManage.RevNewVsTeamMsg(s, ref iPos));
            On(150, 21, (string s, ref int iPos) => CActivityManage.RevTowerActiveMsg(s, ref iPos));
            // The managers are tested through their implicit bool conversion, so a packet is
            // dropped when its manager is missing.
            On(150, 22, (string s, ref int iPos) => { if (WL.GameManager.StarSystemManager) WL.GameManager.StarSystemManager.RecSetStar(s, ref iPos); });
            On(150, 23, (string s, ref int iPos) => { if (WL.GameManager.FireWorksManager) WL.GameManager.FireWorksManager.RevSetBom(s, ref iPos); });
            // InGamePlayer gets a plain null test instead.
            On(150, 24, (string s, ref int iPos) => { if (WL.InGamePlayer != null) WL.InGamePlayer.RevMsg(s, ref iPos); });
            On(150, 25, (string s, ref int iPos) => { if (WL.GameManager.StarSystemManager) WL.GameManager.StarSystemManager.SetStarinSky(s, ref iPos); });
            // 旅店費用: 同住宿要求 31/1 (CEventManage.INNAskAns_YES)
            On(C_Type_INN, 1, (string s, ref int iPos) => WL.GameManager.EventManage.RevPlayerRestINN(s, ref iPos));
            // 燈謎: 同答題 16/1 (CEventManage.QuestionSelectItem), 其後一個 byte: 1 出題, 2 答題結果 (E_HeroLightAnswer)
            On(16, 1, (string s, ref int iPos) =>
            {
                byte byKind2 = CBaseConnect.PacketReadOne<byte>(s, ref iPos);
                // Any value other than 1 or 2 is read and then ignored.
                if (byKind2 == 1) WL.GameManager.EventManage.RevLightGuessQuestion(s, ref iPos);
                else if (byKind2 == 2) WL.GameManager.EventManage.RevLightGuessAns(s, ref iPos);
            });
            #endregion

            // 自動修理: 同自動戰鬥開始 107/1 (GameMessageKind.AutoPlay / GameMessageType.AutoChangePlayer, 含自動修理設定)
            On((byte)GameMessageKind.AutoPlay, (byte)GameMessageType.AutoChangePlayer, (string s, ref int iPos) =>
            {
                // The packet is dropped when AutoPlay tests false.
                if (Flags.AutoPlay) Flags.AutoPlay.RevRepairEquip(s, ref iPos);
            });

            #region 付費小遊戲
            // 57/1 關閉 (同 CSportManage.SedCloseSport 送出的 Tailer57.ClosePayGame)
            On(Header.OpenSports, (byte)Tailer57.ClosePayGame, (string s, ref int iPos) => { if (WL.GameManager.SportManage) WL.GameManager.SportManage.Close(); });
            // 57/20 開啟, 57/21 各機台費用: 無送出的要求, 未用的編號
            On(Header.OpenSports, 20, (string s, ref int iPos) => { if (WL.GameManager.SportManage) WL.GameManager.SportManage.Open(s, ref iPos); });
            // Open and RevCostInfo continue reading from iPos, while Close ignores the packet
            // body.
            On(Header.OpenSports, 21, (string s, ref int iPos) => { if (WL.GameManager.SportManage) WL.GameManager.SportManage.RevCostInfo(s, ref iPos); });
            // 抓娃娃: 同 57/7 (E_PayMiniGameCode.CatchDolls), 其後一個 byte: 1 / 2 扣點結果, 3 夾到的物品 (未用的編號)
            On(Header.OpenSports, (byte)E_PayMiniGameCode.CatchDolls, (string s, ref int iPos) =>
            {
                byte byKind2 = CBaseConnect.PacketReadOne<byte>(s, ref iPos);
                if (!UIHandle.CatchDollsForm) return;
                // The sub-byte is read before the form check, so it is consumed even when the form
                // is missing. A value of 3 goes to RevChangeItem with iPos. Every other value,
                // including 1 and 2, goes to RevSubPoint, which gets the string and that byte but
                // not iPos.
                if (byKind2 == 3) UIHandle.CatchDollsForm.RevChangeItem(s, ref iPos);
                else UIHandle.CatchDollsForm.RevSubPoint(s, byKind2);
            });
            // 拉霸機: 同送出的 71/8, 71/10, 71/19 (各機台的 m_iMiniGameNum), 其後一個 byte: 1 結果, 2 訊息 (SlotmachAct), 3 獎品表 (未用的編號)
            FRevSub fSlot1 = (string s, ref int iPos) => RevSlotmach(UIHandle.SlotmachForm1, s, ref iPos);
            // Each lambda reads the UIHandle property when a packet arrives, not at registration,
            // so a form created later is still reached. All three properties must convert to
            // CUI_SlotmachForm1, the parameter type of RevSlotmach.
            FRevSub fSlot2 = (string s, ref int iPos) => RevSlotmach(UIHandle.SlotmachForm2, s, ref iPos);
            FRevSub fSlot3 = (string s, ref int iPos) => RevSlotmach(UIHandle.SlotmachForm3, s, ref iPos);
            // Subtypes 8, 10 and 19 map to forms 1, 2 and 3, so renumbering a machine means
            // changing its pair here.
            On(71, 8, fSlot1);
            On(71, 10, fSlot2);
            On(71, 19, fSlot3);
            // 兔子轉盤開始: 同送出的 71/21 (CUI_RouteHappyForm C_StartMsgCategory / C_StartMsgHeader), 其後一個 byte: 1 / 2 扣點結果, 3 轉到的物品 (未用的編號)
            On(71, 21, (string s, ref int iPos) =>
            {
                byte byKind2 = CBaseConnect.PacketReadOne<byte>(s, ref iPos);
                if (!UIHandle.RouteHappyForm) return;
                // This is the same split as for the claw machine: 3 goes to RevChangeItem, and any
                // other byte goes to RevSubPoint without iPos.
                if (byKind2 == 3) UIHandle.RouteHappyForm.RevChangeItem(s, ref iPos);
                else UIHandle.RouteHappyForm.RevSubPoint(s, byKind2);
            });
            // 瑪莉歐第三彈: 同送出的 1/14 (CmdType.STATUS_SPORT, m_iMiniGameNum; 寵物轉職的 1 其子類型只到 9),
            // 其後一個 byte: 0 / 1 扣點結果 (EAck), 2 換物品, 3 沒中的換物品, 4 獎品表 (未用的編號)
            On((byte)Game.Type.CmdType.STATUS_SPORT, 14, (string s, ref int iPos) =>
            {
                byte byKind2 = CBaseConnect.PacketReadOne<byte>(s, ref iPos);
                CUI_PuzzleGameForm cForm = UIHandle.MarioThirdFrom;
                if (!cForm) return;
                // Values other than 2, 3 and 4 fall through to RevSubPoint, which, unlike the
                // other forms' versions, also receives iPos. For example, byKind2 = 1 calls
                // RevSubPoint(s, 1, ref iPos).
                switch (byKind2)
                {
                    case 2: cForm.RevChangeItem(s, ref iPos); break;
                    case 3: cForm.RevMissChangeItem(s, ref iPos); break;
                    case 4: cForm.RevMarioGameThirdRewardID(s, ref iPos); break;
                    default: cForm.RevSubPoint(s, byKind2, ref iPos); break;
                }
            });
            #endregion
        }

        /// <summary>
        /// The sub-byte is read before the form check, so the position moves past it either way. A
        /// value of 3 goes to the reward list, and every other value goes to SlotmachAct with that
        /// byte and iPos.
        /// </summary>
        static void RevSlotmach(CUI_SlotmachForm1 cForm, string s, ref int iPos)
        {
            byte byKind2 = CBaseConnect.PacketReadOne<byte>(s, ref iPos);
            if (!cForm) return;
            if (byKind2 == 3) cForm.RevSlotmachRewardID(s, ref iPos);
            else cForm.SlotmachAct(s, byKind2, ref iPos);
        }
    }
}
