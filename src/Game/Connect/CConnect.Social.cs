/*
 * Registers handlers for friends, guild, riding groups, inn pets, follow-pet commands, fighter
 * changes, house and furniture, making queues and pillars. It also registers two whole-type
 * handlers, for the second system broadcast and the blacklist. Sub-type handlers are added with
 * On, which starts reading at position 1; they target managers reached through WL.GameManager or
 * UIHandle and skip the packet when the target is missing. Because sub-type entries take
 * precedence in RevPacket, the main 87 handler in CConnect.cs sees only guild kinds that are not
 * registered here. The constants below name the main types this file uses and does not take from
 * elsewhere.
 */
using System;
using Game.Logic;

namespace Game.Connect
{
    /// <summary>
    /// 好友, 組隊, 聊天, 組織, 結婚, 家園與寵物的封包處理者 (主類型與子類型, 處理者拿到的封包子類型在位置 0)
    /// </summary>
    public partial class CConnect
    {
        /// <summary>好友 (CFriendManager, CUI_FriendForm 送出的都是 14)</summary>
        public const byte C_Type_Friend = 14;
        /// <summary>旅舍寵物 (CINNManager 送出 31/2 取出, 31/3 存入, 31/4 交換)</summary>
        public const byte C_Type_INN = 31;
        /// <summary>創立組織 (CUI_CreateGuildForm 送出 39/1 名稱)</summary>
        public const byte C_Type_CreateGuild = 39;
        /// <summary>柱子 (CPillarManage 送出 65/11)</summary>
        public const byte C_Type_Pillar = 65;
        /// <summary>系統公告 2 (CGame.AddSys2Msg, 跑馬燈): 沒有要求提到它的主類型, 未用的編號; 子類型即 E_SysMsg2Condi, 由處理者讀出</summary>
        public const byte C_Type_Sys2Msg = 240;
        /// <summary>黑名單 (CBlackNameListManager.GetMessage): 沒有要求提到它的主類型, 未用的編號; 子類型由處理者讀出</summary>
        public const byte C_Type_BlackNameList = 241;

        /// <summary>
        /// Called once from RegisterDefaultHandlers. A later registration with the same main type
        /// and sub-type replaces an earlier one.
        /// </summary>
        partial void RegisterSocialHandlers()
        {
            // 14 好友: 子類型即送出的要求 (14/2 加好友 (名片與推薦), 14/3 回覆邀請, 14/4 刪除);
            // 名單, 更新, 單筆與連線狀態沒有要求, 用未用的 6 ~ 9
            On(C_Type_Friend, 2, (string s, ref int iPos) => { if (WL.GameManager.FriendManager) WL.GameManager.FriendManager.RevAddFriendResponse(s, ref iPos); });
            On(C_Type_Friend, 3, (string s, ref int iPos) => { if (WL.GameManager.FriendManager) WL.GameManager.FriendManager.NewFriendRequest(s, ref iPos); });
            On(C_Type_Friend, 4, (string s, ref int iPos) => { if (WL.GameManager.FriendManager) WL.GameManager.FriendManager.GetFriendDeleted(s, ref iPos); });
            On(C_Type_Friend, 6, (string s, ref int iPos) => { if (WL.GameManager.FriendManager) WL.GameManager.FriendManager.RevAllFriend(s, ref iPos); });
            On(C_Type_Friend, 7, (string s, ref int iPos) => { if (WL.GameManager.FriendManager) WL.GameManager.FriendManager.RevUpdateFriend(s, ref iPos); });
            On(C_Type_Friend, 8, (string s, ref int iPos) => { if (WL.GameManager.FriendManager) WL.GameManager.FriendManager.RevOneFriendInfo(s, ref iPos); });
            On(C_Type_Friend, 9, (string s, ref int iPos) => { if (WL.GameManager.FriendManager) WL.GameManager.FriendManager.RevUpdateConnectStatus(s, ref iPos); });

            // 87 組織 (NetMessageState.NJ_GuildOperate): 註解 "9/08/nn" 的編號 100 + nn (同 9/08/00 = NewOrg 100, 9/08/01 = NewOrg 101):
            // 9/8/02 邀請 102, 9/8/03 邀請回應 103, 9/08/06 被加入 106, 9/08/19 改選組織長 (NewOR 119)
            // 邀請 = 名片 InviteLegion 送出的同一主類型與子類型 (E_ConnectOpCode.Battlefield 87 / E_BattlefieldType.Invite 102)
            On((byte)Game.Type.E_ConnectOpCode.Battlefield, (byte)Game.Type.E_BattlefieldType.Invite, (string s, ref int iPos) => { if (WL.GameManager.OrganManager) WL.GameManager.OrganManager.RevInviteOrgan(s, ref iPos); });
            // Kinds 103, 106 and 119 are caught here, so RevOrgan in the main 87 handler never
            // receives them.
            On((byte)Game.Type.NetMessageState.NJ_GuildOperate, 103, (string s, ref int iPos) => { if (WL.GameManager.OrganManager) WL.GameManager.OrganManager.RevInviteMsg(s, ref iPos); });
            On((byte)Game.Type.NetMessageState.NJ_GuildOperate, 106, (string s, ref int iPos) => { if (WL.GameManager.OrganManager) WL.GameManager.OrganManager.RevAddMember(s, ref iPos); });
            On((byte)Game.Type.NetMessageState.NJ_GuildOperate, 119, (string s, ref int iPos) => { if (WL.GameManager.OrganManager) WL.GameManager.OrganManager.RevSetChief(s, ref iPos); });
            // 87/146 排行榜 (NewOrg 146); 87/15 寶箱獎勵 (回應 GetTeamWarehouseReward 87/15);
            // 寶箱的其他狀態與據點主人組織名稱沒有要求, 用未用的 147 ~ 152
            On((byte)Game.Type.NetMessageState.NJ_GuildOperate, 146, (string s, ref int iPos) => { if (WL.GameManager.OrganManager) WL.GameManager.OrganManager.RevTop100OrganList(s, ref iPos); });
            // The chest reward reply uses the same sub-type constant as the request, looked up
            // from NetMessage_Game_GuildOperate.
            On((byte)Game.Type.NetMessageState.NJ_GuildOperate, (byte)Game.Type.NetMessage_Game_GuildOperate.GetTeamWarehouseReward, (string s, ref int iPos) => { if (WL.GameManager.OrganManager) WL.GameManager.OrganManager.RevGuildChestReward(s, ref iPos); });
            On((byte)Game.Type.NetMessageState.NJ_GuildOperate, 147, (string s, ref int iPos) => { if (WL.GameManager.OrganManager) WL.GameManager.OrganManager.RevOneOrganBoxWinNum(s, ref iPos); });
            On((byte)Game.Type.NetMessageState.NJ_GuildOperate, 148, (string s, ref int iPos) => { if (WL.GameManager.OrganManager) WL.GameManager.OrganManager.RevAllOrganBoxWinNum(s, ref iPos); });
            On((byte)Game.Type.NetMessageState.NJ_GuildOperate, 149, (string s, ref int iPos) => { if (WL.GameManager.OrganManager) WL.GameManager.OrganManager.RevGetOrganBoxTime(s, ref iPos); });
            On((byte)Game.Type.NetMessageState.NJ_GuildOperate, 150, (string s, ref int iPos) => { if (WL.GameManager.OrganManager) WL.GameManager.OrganManager.RevResetOrganBoxInfo(s, ref iPos); });
            On((byte)Game.Type.NetMessageState.NJ_GuildOperate, 151, (string s, ref int iPos) => { if (WL.GameManager.OrganManager) WL.GameManager.OrganManager.RevOrganBoxEnd(s, ref iPos); });
            // The start position 1 is passed by value, so RevOwnerOrgName begins after the
            // sub-type, and its end position is not handed back.
            RegisterHandler((byte)Game.Type.NetMessageState.NJ_GuildOperate, 152, delegate (string s) { if (WL.GameManager.CastleManage) WL.GameManager.CastleManage.RevOwnerOrgName(s, 1); });
            // 9/08/22 錯誤訊息 → 122 (同上的編號); 創立組織 39/1 的結果由 87/100 (RevCreateMsg) 或此訊息送回
            On((byte)Game.Type.NetMessageState.NJ_GuildOperate, 122, (string s, ref int iPos) => { if (WL.GameManager.OrganManager) WL.GameManager.OrganManager.RevErrorMsg(s, ref iPos); });

            // 39/1 創立組織 (CUI_CreateGuildForm 以 39/1 送出名稱): NPC 事件中伺服器要名稱, 開創立介面 (事件外介面自己拒絕顯示)
            RegisterHandler(C_Type_CreateGuild, 1, delegate (string s) { if (UIHandle.UI_CreateGuildForm != null) UIHandle.UI_CreateGuildForm.Appear(); });

            // 83 搭乘團 (E_ConnectOpCode.TrafficOrg): 邀請 83/1 與要求 83/2 同送出的子類型 (E_TrafficOrgType);
            // 訊息, 成員, 管理資訊, 單一團資訊沒有要求, 用未用的 3 ~ 6. 回答走 15/21 ~ 15/24
            On((byte)Game.Type.E_ConnectOpCode.TrafficOrg, (byte)Game.Type.E_TrafficOrgType.InviteBoard, (string s, ref int iPos) => { if (WL.GameManager.TrafficOrgManager) WL.GameManager.TrafficOrgManager.RevInviteBoardTraOrg(s, ref iPos); });
            // The riding-group request reply uses the same E_TrafficOrgType value as the outgoing
            // request.
            On((byte)Game.Type.E_ConnectOpCode.TrafficOrg, (byte)Game.Type.E_TrafficOrgType.AskBoard, (string s, ref int iPos) => { if (WL.GameManager.TrafficOrgManager) WL.GameManager.TrafficOrgManager.RevAskBoardTraOrg(s, ref iPos); });
            On((byte)Game.Type.E_ConnectOpCode.TrafficOrg, 3, (string s, ref int iPos) => { if (WL.GameManager.TrafficOrgManager) WL.GameManager.TrafficOrgManager.RevMessage(s, ref iPos); });
            On((byte)Game.Type.E_ConnectOpCode.TrafficOrg, 4, (string s, ref int iPos) => { if (WL.GameManager.TrafficOrgManager) WL.GameManager.TrafficOrgManager.RevCrewInfo(s, ref iPos); });
            On((byte)Game.Type.E_ConnectOpCode.TrafficOrg, 5, (string s, ref int iPos) => { if (WL.GameManager.TrafficOrgManager) WL.GameManager.TrafficOrgManager.RevTrafficOrgManageInfo(s, ref iPos); });
            On((byte)Game.Type.E_ConnectOpCode.TrafficOrg, 6, (string s, ref int iPos) => { if (WL.GameManager.TrafficOrgManager) WL.GameManager.TrafficOrgManager.RevOneTraOrgInfo(s, ref iPos); });

            // 31 旅舍寵物 (CINNManager): 31/2 取出 → 寫回玩家寵物, 31/3 存入, 31/4 交換 → 由備份寫回;
            // 刪除沒有要求, 用未用的 5; 是否持有客房 (Cplayer.RevHaveInnScene) 用未用的 6; 31/1 是住宿 (CConnect.Fight)
            // 名單 (未用的 7) 在與旅舍 NPC 的事件中送來: 收到後開旅舍介面 (事件外介面自己拒絕顯示)
            On(C_Type_INN, 7, (string s, ref int iPos) => { if (WL.GameManager.INNManager) WL.GameManager.INNManager.RevInitINNFNpc(s, ref iPos); if (UIHandle.INNForm != null) UIHandle.INNForm.Appear(); });
            // Take-out reply: the player's pet data is written back.
            On(C_Type_INN, 2, (string s, ref int iPos) => { if (WL.GameManager.INNManager) WL.GameManager.INNManager.SavePlayerFNpc(s, ref iPos); });
            On(C_Type_INN, 3, (string s, ref int iPos) => { if (WL.GameManager.INNManager) WL.GameManager.INNManager.SaveINNFNpc(s, ref iPos); });
            // Swap reply, handled by restoring from the inn backup.
            On(C_Type_INN, 4, (string s, ref int iPos) => { if (WL.GameManager.INNManager) WL.GameManager.INNManager.SavePlayerNpcWithBackUPInnFNpc(s, ref iPos); });
            On(C_Type_INN, 5, (string s, ref int iPos) => { if (WL.GameManager.INNManager) WL.GameManager.INNManager.DelINNFNpc(s, ref iPos); });
            // Only InGamePlayer is checked, because the room flag belongs to the player.
            On(C_Type_INN, 6, (string s, ref int iPos) => { if (WL.InGamePlayer) WL.InGamePlayer.RevHaveInnScene(s, ref iPos); });

            // 40 跟隨寵物 (COb.CS_HANDLE_FOLLOW_NPC_2, 與 CUI_GroupForm 送出的同一子類型): 放逐, 下騎, 騎乘, 改名
            On((byte)COb.CLIENT_PACKAGE.CS_HANDLE_FOLLOW_NPC, (byte)COb.CS_HANDLE_FOLLOW_NPC_2.Assign_Leave, (string s, ref int iPos) => { if (WL.GameManager.FNpcManage) WL.GameManager.FNpcManage.RevDelFollowNpc(s, ref iPos); });
            // The dismount reply is keyed on the same Assign_TakeRide value that CUI_GroupForm
            // sends.
            On((byte)COb.CLIENT_PACKAGE.CS_HANDLE_FOLLOW_NPC, (byte)COb.CS_HANDLE_FOLLOW_NPC_2.Assign_TakeRide, (string s, ref int iPos) => { if (WL.GameManager.FNpcManage) WL.GameManager.FNpcManage.RevNotRidePet(s, ref iPos); });
            On((byte)COb.CLIENT_PACKAGE.CS_HANDLE_FOLLOW_NPC, (byte)COb.CS_HANDLE_FOLLOW_NPC_2.Assign_Ride, (string s, ref int iPos) => { if (WL.GameManager.FNpcManage) WL.GameManager.FNpcManage.RevRidePet(s, ref iPos); });
            On((byte)COb.CLIENT_PACKAGE.CS_HANDLE_FOLLOW_NPC, (byte)COb.CS_HANDLE_FOLLOW_NPC_2.CharacterName, (string s, ref int iPos) => { if (WL.GameManager.FNpcManage) WL.GameManager.FNpcManage.RevChangeName(s, ref iPos); });
            // 41 出戰 / 休息 (COb.CS_FIGHT_3, 與 CUI_GroupForm 送出的同一子類型); 41 的其他子類型屬戰鬥
            On((byte)COb.CLIENT_PACKAGE.CS_FIGHTING, (byte)COb.CS_FIGHT_3.Packet_ChangeFighter, (string s, ref int iPos) => { if (WL.GameManager.FNpcManage) WL.GameManager.FNpcManage.RevSetGoFightFNpc(s, ref iPos); });
            // Both fighter replies share main type 41, but only these two sub-types are routed to
            // FNpcManage.
            On((byte)COb.CLIENT_PACKAGE.CS_FIGHTING, (byte)COb.CS_FIGHT_3.Packet_CancelFighter, (string s, ref int iPos) => { if (WL.GameManager.FNpcManage) WL.GameManager.FNpcManage.RevCancelGoFightNpc(s, ref iPos); });
            // 42 隊伍操作 (移交, 踢出, 離開) 的結果由 15/15 與 15/6 送回 (CTeamManager.RevServerMsg), 42 沒有處理者

            // 62 家園 (CUtensilManage.C_MT_House): 拖放 62/70 ~ 72 的回應即家具; 家園資訊與全部家具沒有要求, 用未用的 80, 81;
            // 62/61 音樂 (Cplayer 與 CHouseForm 送出的同一子類型); 62/52 抵押箱 (CUI_PledgeBoxForm 送出) → 多箱結果 7 / 8
            On(CUtensilManage.C_MT_House, 80, (string s, ref int iPos) => { if (WL.GameManager.UtensilManage) WL.GameManager.UtensilManage.RevHouseInfo(s, ref iPos); });
            // Full furniture list, pushed without a request.
            On(CUtensilManage.C_MT_House, 81, (string s, ref int iPos) => { if (WL.GameManager.UtensilManage) WL.GameManager.UtensilManage.RevFurniture(s, ref iPos); });
            // The three drag-and-drop kinds and kind 3 all use RevFurniture. If two of these
            // constants share a value, the later registration replaces the earlier one.
            On(CUtensilManage.C_MT_House, CUtensilManage.C_Kind_ItemToFloor, (string s, ref int iPos) => { if (WL.GameManager.UtensilManage) WL.GameManager.UtensilManage.RevFurniture(s, ref iPos); });
            On(CUtensilManage.C_MT_House, CUtensilManage.C_Kind_ItemToUtensil, (string s, ref int iPos) => { if (WL.GameManager.UtensilManage) WL.GameManager.UtensilManage.RevFurniture(s, ref iPos); });
            On(CUtensilManage.C_MT_House, CUtensilManage.C_Kind_UtensilToUtensil, (string s, ref int iPos) => { if (WL.GameManager.UtensilManage) WL.GameManager.UtensilManage.RevFurniture(s, ref iPos); });
            // 62/3 移動家具 (TGdUtensil.MoveFurniture 送出的同一子類型) 的回應即家具
            On(CUtensilManage.C_MT_House, 3, (string s, ref int iPos) => { if (WL.GameManager.UtensilManage) WL.GameManager.UtensilManage.RevFurniture(s, ref iPos); });
            // The music setting goes to the player, not to UtensilManage.
            On(CUtensilManage.C_MT_House, 61, (string s, ref int iPos) => { if (WL.InGamePlayer) WL.InGamePlayer.RevMusicCenterInfo(s, ref iPos); });
            // 62/46 門牌, 62/45 清除門牌 (CUI_Doorplate 送出的同一子類型): 自己的 [長度][文字]; 別人的門牌沒有要求, 用未用的 82 [玩家 ID][長度][文字]
            On(CUtensilManage.C_MT_House, 46, (string s, ref int iPos) => { if (WL.GameManager.CampManager && WL.InGamePlayer) WL.GameManager.CampManager.RevDoorplate(WL.InGamePlayer.ID, s, ref iPos); });
            // Clearing the doorplate uses the same reader as setting it; the body is still a
            // length and text.
            On(CUtensilManage.C_MT_House, 45, (string s, ref int iPos) => { if (WL.GameManager.CampManager && WL.InGamePlayer) WL.GameManager.CampManager.RevDoorplate(WL.InGamePlayer.ID, s, ref iPos); });
            // Arguments are evaluated left to right, so PacketReadOne moves iPos from 1 to just
            // past the player ID before RevDoorplate receives the same variable by ref and reads
            // the text.
            On(CUtensilManage.C_MT_House, 82, (string s, ref int iPos) => { if (WL.GameManager.CampManager) WL.GameManager.CampManager.RevDoorplate(CBaseConnect.PacketReadOne<int>(s, ref iPos), s, ref iPos); });
            // The pledge box reply kind is taken from PacketTypes; the multi-box result is handled
            // by StorageManager.
            On(CUtensilManage.C_MT_House, Game.PacketType.PacketTypes.C_Type_062_52, (string s, ref int iPos) => { if (WL.GameManager.StorageManager) WL.GameManager.StorageManager.RevMutiBoxResult(s, ref iPos); });
            // 64 製作 (CUtensilManage.C_MT_Making): 製作 1, 暫停 3, 中止 4, 立即完成 5 的回應都是製作佇列
            foreach (byte byKind in new byte[] { 1, CUtensilManage.C_Kind_PauseMaking, CUtensilManage.C_Kind_AbortMaking, 5 })
            {
                // The lambda does not use byKind, so each of the four keys (64*256 plus the kind)
                // gets the same behaviour: a full making-queue refresh.
                On(CUtensilManage.C_MT_Making, byKind, (string s, ref int iPos) => { if (WL.GameManager.UtensilManage) WL.GameManager.UtensilManage.RevMakingList(s, ref iPos); });
            }
            // 65 柱子: 調整 65/11 (CPillarManage 送出的同一子類型); 初始化沒有要求, 用未用的 12
            On(C_Type_Pillar, 11, (string s, ref int iPos) => { if (WL.GameManager.PillarManage) WL.GameManager.PillarManage.RevAdjustPillar(s, ref iPos); });
            // Initial pillar data, pushed without a request.
            On(C_Type_Pillar, 12, (string s, ref int iPos) => { if (WL.GameManager.PillarManage) WL.GameManager.PillarManage.RevData(s, ref iPos); });

            // 系統公告 2 與黑名單: 整個主類型 (未用的編號), 子類型由處理者讀出. 沒有常數或要求提到它們:
            // PacketTypes, Header, E_* 與 COb 的主類型都沒有系統公告或黑名單, 系統介面的 Btn_BlackList 接到 UnReleased (不送出), 240 / 241 無人使用
            RegisterHandler(C_Type_Sys2Msg, delegate (string s) { int iPos = 0; if (WL.GameManager) WL.GameManager.AddSys2Msg(s, ref iPos); });
            // Same pattern: GetMessage gets the whole remainder, starting with the sub-type.
            RegisterHandler(C_Type_BlackNameList, delegate (string s) { int iPos = 0; if (WL.GameManager.BlackNameListManager) WL.GameManager.BlackNameListManager.GetMessage(s, ref iPos); });
        }
    }
}
