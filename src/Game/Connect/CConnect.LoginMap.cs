/*
 * Registers the sub-type handlers for login and character screens, scene changes, the player and
 * server data that arrive after login, and map contents: NPCs, ground items, other players, camps,
 * follow pets, vehicles and delivery. It also covers player status messages and the GM console.
 * Each handler forwards the packet to a manager or form reached through WL, UIHandle or CGM_Func,
 * and most check first that the target exists. Handlers registered through On start reading at
 * position 1, after the sub-type. Those registered through RegisterHandler choose their own start
 * position. These entries live in m_tSubHandlers, so RevPacket picks them ahead of the main-type
 * handlers for 63, 23 and 74 in RegisterDefaultHandlers.
 */
using System;
using Game.Logic;

namespace Game.Connect
{
    /// <summary>
    /// 登入與地圖區的處理者: 帳號, 角色, 進入遊戲, 地圖上的 NPC / 其他玩家 / 地上物品, 移動與傳送, 交通工具
    /// </summary>
    public partial class CConnect
    {
        /// <summary>
        /// Runs once from RegisterDefaultHandlers during Awake. Because RevPacket checks sub-type
        /// keys first, the main 63 switch in CConnect.cs only ever sees 63 kinds that have no entry
        /// here.
        /// </summary>
        partial void RegisterLoginMapHandlers()
        {
            // 63/1: 登入被拒 (帳號不存在), 回覆送出帳號密碼的 63/1
            RegisterHandler(C_Type_Login, 1, delegate (string s)
            {
                // The Unity bool check skips a missing or destroyed form, and the packet body is
                // not read.
                if (WL.GameManager.UILogin) WL.GameManager.UILogin.RevAccountNotExists();
            });
            // 63/6: 選定的角色進入遊戲 (回覆 63/2 [LR]; 63/2 已是角色清單, 6 為未用的編號): [int ID][word 場景][word X][word Y]
            RegisterHandler(C_Type_Login, 6, delegate (string s)
            {
                // Position 0 holds the sub-type, so reading starts at 1, the same as On.
                int iPos = 1;
                if (WL.GameManager.UILogin) WL.GameManager.UILogin.RevLoginInGame(s, ref iPos);
            });
            // 9/1: 創角色的回覆, 為新的角色清單 (同 63/2 的格式; 回覆 CUI_Login 送出的 9/1)
            RegisterHandler(9, 1, delegate (string s)
            {
                // Gets the whole string with the sub-type at position 0, which is the layout the
                // main 63 handler passes for 63/2, so RevCharacterToSelect reads both packets the
                // same way.
                if (WL.GameManager.UILogin) WL.GameManager.UILogin.RevCharacterToSelect(s);
            });
            // 9/2: 名字可用, 進入創角色第二步 (回覆 CUI_Login 送出的 9/2 名字檢查)
            RegisterHandler(9, 2, delegate (string s)
            {
                if (WL.GameManager.UILogin) WL.GameManager.UILogin.RevCreateRole2();
            });

            // 轉場景 [word 場景][word X][word Y]: 傳送點 23/89 (CUI_TransferForm 送出的), GPS 傳送 74/2 (C_Type_GPS_SendTransmit)
            RegisterHandler(Game.PacketType.PacketTypes.C_Type_Players, 89, RevChangeScene);
            // The GPS teleport reply has the same scene, X, Y body as 23/89, so it shares
            // RevChangeScene.
            RegisterHandler(Game.PacketType.PacketTypes.C_Type_GPS, Game.PacketType.PacketTypes.C_Type_GPS_SendTransmit, RevChangeScene);
            // 142 傳送道具 (CD.ProtoPlayerIDDefine.rPlayerCanTransmiRequest, 送出與回覆都沒有子類型): [word 場景][word X][word Y]
            RegisterHandler((byte)CD.ProtoPlayerIDDefine.rPlayerCanTransmiRequest, delegate (string s)
            {
                // Registered as a main-type handler because this packet has no sub-type, so its
                // data begins at position 0 rather than 1.
                int iPos = 0;
                if (WL.InGamePlayer != null) WL.InGamePlayer.RevChangeScene(s, ref iPos);
            });

            // 登入後伺服器送的主角與伺服器資料: 沒有請求送出, 用登入主類型 63 之下未用的編號 7 ~ 19 (錢莊金額在 30/9, CConnect.Items)
            RegisterHandler(C_Type_Login, 7, delegate (string s) { WL.GameManager.RevServerID(s); });
            // On wraps the lambda so that i starts at 1, just past the sub-type.
            On(C_Type_Login, 8, (string s, ref int i) => WL.GameManager.RevFunctionSwitch(s, ref i));
            On(C_Type_Login, 9, (string s, ref int i) => WL.GameManager.RevTradeRules(s, ref i));
            On(C_Type_Login, 10, (string s, ref int i) => WL.GameManager.RevShelfTradeRule(s, ref i));
            On(C_Type_Login, 11, (string s, ref int i) => WL.GameManager.RevVenderTradeRule(s, ref i));
            On(C_Type_Login, 12, (string s, ref int i) => WL.GameManager.RevPlayersTradeRule(s, ref i));
            On(C_Type_Login, 13, (string s, ref int i) => WL.GameManager.RevSellToNpcTradeRule(s, ref i));
            // The whole string is passed with the sub-type at 0, and InGamePlayer must already be
            // set; any exception is logged by RevPacket.
            RegisterHandler(C_Type_Login, 14, delegate (string s) { WL.InGamePlayer.RevInitMission(s); });
            RegisterHandler(C_Type_Login, 15, delegate (string s) { WL.InGamePlayer.RevInitBitMission(s); });
            On(C_Type_Login, 17, (string s, ref int i) => WL.GameManager.SystemFlagManager.RevServerFlag(s, ref i));
            On(C_Type_Login, 18, (string s, ref int i) => WL.GameManager.FNpcManage.RevInitFNpc(s, ref i));
            On(C_Type_Login, 19, (string s, ref int i) => WL.GameManager.FNpcManage.RevLoginInitGoFightFNpc(s, ref i));
            // 上線時間足夠 (交易與擺攤的 Cplayer.isEnoughPlayTime): 沒有請求, 用 63 之下未用的 16: [byte 1 足夠, 0 不足]
            On(C_Type_Login, 16, (string s, ref int i) => WL.InGamePlayer.isEnoughPlayTime = CBaseConnect.PacketReadOne<byte>(s, ref i) != 0);

            // 12 地圖: 子類型 1 為進入場景時 CMap 送出的 12/1 的回覆 (場景 NPC 狀態, 每筆 14 bytes);
            // 105 ~ 115 為 NowScene 各處理者註解中的封包編號 (AC105 ...)
            On(C_Type_Map, 1, NowScene.RevInitMNpcStatus);
            // A method group passed to On must match FRevSub, taking the string and a ref
            // position.
            On(C_Type_Map, 105, NowScene.RevMapNpcShow);
            On(C_Type_Map, 107, NowScene.RevMapNpcMove);
            On(C_Type_Map, 108, NowScene.RevMapNpcPose);
            On(C_Type_Map, 109, NowScene.RevMapNpcPoseStep);
            On(C_Type_Map, 110, NowScene.RevMapNpcEmotion);
            On(C_Type_Map, 111, NowScene.RevMapNpcTransPos);
            On(C_Type_Map, 112, NowScene.RevMapNpcChangeStep);
            On(C_Type_Map, 113, NowScene.RevMapNpcHideTime);
            On(C_Type_Map, 114, NowScene.RevMapNpcVisibleTime);
            On(C_Type_Map, 115, NowScene.RevChangeSignIcon);
            // 地上物品: 沒有請求, 用 12 之下未用的編號 2 ~ 6
            On(C_Type_Map, 2, (string s, ref int i) => WL.GameManager.GoodManager.RevInitSceneThing(s, ref i));
            On(C_Type_Map, 3, (string s, ref int i) => WL.GameManager.GoodManager.RevThrowThingToScene(s, ref i));
            On(C_Type_Map, 4, (string s, ref int i) => WL.GameManager.GoodManager.RevDelGdThing(s, ref i));
            On(C_Type_Map, 5, (string s, ref int i) => WL.GameManager.GoodManager.RevGrowInSpecFloor(s, ref i));
            On(C_Type_Map, 6, (string s, ref int i) => WL.GameManager.GoodManager.RevSetShowAndItemID(s, ref i));

            // 156 交通工具: 子類型為 CTrafficManage 送出的 E_SubThingMsg (11 回收, 12 / 13 丟出並使用, 14 使用, 16 收回);
            // 沒有請求的用 156 之下未用的編號 17 ~ 21
            byte byThing = (byte)E_Connect.CM_PlayerThing;
            On(byThing, (byte)E_SubThingMsg.Traffic_RecycleBeforePlayer, CTrafficManage.RevRecycleTraffic);
            On(byThing, (byte)E_SubThingMsg.Traffic_ThrowAndUse, CTrafficManage.RevTrafficThrowToUse);
            On(byThing, (byte)E_SubThingMsg.Traffic_ThrowAndUseOrg, CTrafficManage.RevTrafficOrgThrowToUse);
            On(byThing, (byte)E_SubThingMsg.Traffic_Use, CTrafficManage.RevUseTraffic);
            On(byThing, (byte)E_SubThingMsg.Back, CTrafficManage.RevUnuseTraffic);
            // Thrown-vehicle notices use spare kinds 17 and 18; 19 to 21 use method groups
            // directly.
            On(byThing, 17, (string s, ref int i) => CTrafficManage.RevThrowTraffic(s, ref i));
            On(byThing, 18, (string s, ref int i) => CTrafficManage.RevThrowTrafficOrg(s, ref i));
            On(byThing, 19, CTrafficManage.RevTrafficDurable);
            On(byThing, 20, CTrafficManage.RevTrafficBroken);
            On(byThing, 21, CTrafficManage.RevUseTrafficToMe);

            // 151 快遞 (E_SendPackageSort.eServer_Deliver, 子類型 E_Deliver): 1 請求的結果, 3 開始, 4 停止; 完成訊息沒有請求, 用未用的 5
            byte byDeliver = (byte)Game.Type.E_SendPackageSort.eServer_Deliver;
            // UIHandle.TransportForm has no null check here, so the form must exist when 151
            // packets arrive.
            On(byDeliver, (byte)Game.Type.E_Deliver.eDelReqH, (string s, ref int i) => UIHandle.TransportForm.RevDeliverMsg(s, ref i));
            On(byDeliver, (byte)Game.Type.E_Deliver.eDelAccl, (string s, ref int i) => UIHandle.TransportForm.RevDeliverMode(s, ref i));
            // A stop notice carries no fields the client reads; the body is ignored.
            RegisterHandler(byDeliver, (byte)Game.Type.E_Deliver.eDelStop, delegate (string s) { UIHandle.TransportForm.RevDoStop(); });
            On(byDeliver, 5, (string s, ref int i) => UIHandle.TransportForm.RevDeliverInfo(s, ref i));

            // 同場景的其他玩家: 沒有請求, 用 12 之下未用的 7 (欄位見 CHumManage.RevOtherPlayer)
            On(C_Type_Map, 7, (string s, ref int i) => WL.GameManager.HumManage.RevOtherPlayer(s, ref i));
            // 營地: 收回 = 營地使用中再用營地道具時送出的 157/1 (E_Connect.CM_Battle / CM_CampFunc) 的回覆;
            // 新營地, 場景所有營地, 營地換樣式沒有請求, 用 12 之下未用的 8 ~ 10
            On((byte)E_Connect.CM_Battle, (byte)E_Connect.CM_CampFunc, (string s, ref int i) => WL.GameManager.CampManager.RevPlayersCloseCamp(s, ref i));
            On(C_Type_Map, 8, (string s, ref int i) => WL.GameManager.CampManager.RevNewCamp(s, ref i));
            On(C_Type_Map, 9, (string s, ref int i) => WL.GameManager.CampManager.RevOldCamp(s, ref i));
            On(C_Type_Map, 10, (string s, ref int i) => WL.GameManager.CampManager.RevChangCamp(s, ref i));

            // 沒有請求的 (加入跟隨, 進入場景的跟隨者, 屬性, 場景中的騎乘, 換 NPC 編號): 12 之下未用的 11 ~ 15
            On(C_Type_Map, 11, (string s, ref int i) => WL.GameManager.FNpcManage.RevAddFollowNpc(s, ref i));
            On(C_Type_Map, 12, (string s, ref int i) => WL.GameManager.FNpcManage.RevIntoSceneFNpc(s, ref i));
            On(C_Type_Map, 13, (string s, ref int i) => WL.GameManager.FNpcManage.RevSetFNpcAttr(s, ref i));
            On(C_Type_Map, 14, (string s, ref int i) => WL.GameManager.FNpcManage.RevRidePetToMe(s, ref i));
            On(C_Type_Map, 15, (string s, ref int i) => WL.GameManager.FNpcManage.RevChangeNpcId(s, ref i));

            // 主角的狀態訊息: 沒有請求, 用 63 之下未用的 21 ~ 29 (客房在 31/6, CConnect.Social)
            On(C_Type_Login, 21, (string s, ref int i) => WL.InGamePlayer.RevUseMagicBottle(s, ref i));
            On(C_Type_Login, 22, (string s, ref int i) => WL.InGamePlayer.RevExpItemMsg(s, ref i));
            On(C_Type_Login, 23, (string s, ref int i) => WL.InGamePlayer.RevSpaceFlag(s, ref i));
            On(C_Type_Login, 24, (string s, ref int i) => WL.InGamePlayer.RevLuckyGrassData(s, ref i));
            On(C_Type_Login, 25, (string s, ref int i) => WL.InGamePlayer.RevExpPotionData(s, ref i));
            On(C_Type_Login, 26, (string s, ref int i) => WL.InGamePlayer.RevAttrAddPlusResult(s, ref i));
            On(C_Type_Login, 27, (string s, ref int i) => WL.InGamePlayer.RevReserveExpData(s, ref i));
            On(C_Type_Login, 28, (string s, ref int i) => WL.InGamePlayer.RevMercenaryMsg(s, ref i));
            On(C_Type_Login, 29, (string s, ref int i) => WL.InGamePlayer.RevEatFood(s, ref i));
            // 野餐盒: CUI_PicnicBoxForm 送出 23/131 [操作 1 存入, 2 取出]; 回覆的第一個 byte 同為操作
            On(Game.PacketType.PacketTypes.C_Type_Players, 131, delegate (string s, ref int i)
            {
                byte byOp = CBaseConnect.PacketReadOne<byte>(s, ref i);
                if (byOp == 1) WL.InGamePlayer.RevSaveToPicnicBox(s, ref i);
                else if (byOp == 2) WL.InGamePlayer.RevClearFood(s, ref i);
            });

            // GM 指令台 (CGM_Func) 的結果與系統訊息: 指令台的按鈕沒有送出請求, 用 63 之下未用的 30 ~ 36
            On(C_Type_Login, 30, (string s, ref int i) => { if (CGM_Func.Instance) CGM_Func.Instance.RevCheckAidServerId(s, ref i); });
            On(C_Type_Login, 31, (string s, ref int i) => { if (CGM_Func.Instance) CGM_Func.Instance.RevLikeName(s, ref i); });
            On(C_Type_Login, 32, (string s, ref int i) => { if (CGM_Func.Instance) CGM_Func.Instance.RevLockAccountList(s, ref i); });
            On(C_Type_Login, 33, (string s, ref int i) => { if (CGM_Func.Instance) CGM_Func.Instance.RevBanSpeakList(s, ref i); });
            On(C_Type_Login, 34, (string s, ref int i) => { if (CGM_Func.Instance) CGM_Func.Instance.RevFuncResult(s, ref i); });
            On(C_Type_Login, 35, (string s, ref int i) => { if (CGM_Func.Instance) CGM_Func.Instance.RevGmResult(s, ref i); });
            // 系統訊息的代碼在封包的位置 2 (主類型, 子類型之後): 交給它整個封包
            RegisterHandler(C_Type_Login, 36, delegate (string s)
            {
                // Start at position 1, which after the rebuild below is the sub-type position of
                // the full packet.
                int iPos = 1;
                // Puts the main type back in front: for 63/36 the string becomes 63 at position 0,
                // 36 at position 1, and the message code at position 2.
                if (CGM_Func.Instance) CGM_Func.Instance.RevSystemMessage((char)C_Type_Login + s, ref iPos);
            });
        }

        /// <summary>地圖的主類型 (CMap 進入場景時送出 12/1)</summary>
        public const byte C_Type_Map = 12;

        // 子類型之後為轉場景的資料
        private static void RevChangeScene(string s)
        {
            // Same reading start as On, shared by the two registrations above. A null InGamePlayer
            // drops the packet.
            int iPos = 1;
            if (WL.InGamePlayer != null) WL.InGamePlayer.RevChangeScene(s, ref iPos);
        }
    }
}
