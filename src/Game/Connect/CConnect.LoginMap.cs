using System;
using Game.Logic;

namespace Game.Connect
{
    /// <summary>
    /// 登入與地圖區的處理者: 帳號, 角色, 進入遊戲, 地圖上的 NPC / 其他玩家 / 地上物品, 移動與傳送, 交通工具
    /// </summary>
    public partial class CConnect
    {
        partial void RegisterLoginMapHandlers()
        {
            // 63/1: 登入被拒 (帳號不存在), 回覆送出帳號密碼的 63/1
            RegisterHandler(C_Type_Login, 1, delegate (string s)
            {
                if (WL.GameManager.UILogin) WL.GameManager.UILogin.RevAccountNotExists();
            });
            // 63/6: 選定的角色進入遊戲 (回覆 63/2 [LR]; 63/2 已是角色清單, 6 為未用的編號): [int ID][word 場景][word X][word Y]
            RegisterHandler(C_Type_Login, 6, delegate (string s)
            {
                int iPos = 1;
                if (WL.GameManager.UILogin) WL.GameManager.UILogin.RevLoginInGame(s, ref iPos);
            });
            // 9/1: 創角色的回覆, 為新的角色清單 (同 63/2 的格式; 回覆 CUI_Login 送出的 9/1)
            RegisterHandler(9, 1, delegate (string s)
            {
                if (WL.GameManager.UILogin) WL.GameManager.UILogin.RevCharacterToSelect(s);
            });
            // 9/2: 名字可用, 進入創角色第二步 (回覆 CUI_Login 送出的 9/2 名字檢查)
            RegisterHandler(9, 2, delegate (string s)
            {
                if (WL.GameManager.UILogin) WL.GameManager.UILogin.RevCreateRole2();
            });

            // 轉場景 [word 場景][word X][word Y]: 傳送點 23/89 (CUI_TransferForm 送出的), GPS 傳送 74/2 (C_Type_GPS_SendTransmit)
            RegisterHandler(Game.PacketType.PacketTypes.C_Type_Players, 89, RevChangeScene);
            RegisterHandler(Game.PacketType.PacketTypes.C_Type_GPS, Game.PacketType.PacketTypes.C_Type_GPS_SendTransmit, RevChangeScene);
            // 142 傳送道具 (CD.ProtoPlayerIDDefine.rPlayerCanTransmiRequest, 送出與回覆都沒有子類型): [word 場景][word X][word Y]
            RegisterHandler((byte)CD.ProtoPlayerIDDefine.rPlayerCanTransmiRequest, delegate (string s)
            {
                int iPos = 0;
                if (WL.InGamePlayer != null) WL.InGamePlayer.RevChangeScene(s, ref iPos);
            });

            // 登入後伺服器送的主角與伺服器資料: 沒有請求送出, 用登入主類型 63 之下未用的編號 7 ~ 19
            RegisterHandler(C_Type_Login, 7, delegate (string s) { WL.GameManager.RevServerID(s); });
            On(C_Type_Login, 8, (string s, ref int i) => WL.GameManager.RevFunctionSwitch(s, ref i));
            On(C_Type_Login, 9, (string s, ref int i) => WL.GameManager.RevTradeRules(s, ref i));
            On(C_Type_Login, 10, (string s, ref int i) => WL.GameManager.RevShelfTradeRule(s, ref i));
            On(C_Type_Login, 11, (string s, ref int i) => WL.GameManager.RevVenderTradeRule(s, ref i));
            On(C_Type_Login, 12, (string s, ref int i) => WL.GameManager.RevPlayersTradeRule(s, ref i));
            On(C_Type_Login, 13, (string s, ref int i) => WL.GameManager.RevSellToNpcTradeRule(s, ref i));
            RegisterHandler(C_Type_Login, 14, delegate (string s) { WL.InGamePlayer.RevInitMission(s); });
            RegisterHandler(C_Type_Login, 15, delegate (string s) { WL.InGamePlayer.RevInitBitMission(s); });
            On(C_Type_Login, 16, (string s, ref int i) => WL.InGamePlayer.RevInitBankGold(s, ref i));
            On(C_Type_Login, 17, (string s, ref int i) => WL.GameManager.SystemFlagManager.RevServerFlag(s, ref i));
            On(C_Type_Login, 18, (string s, ref int i) => WL.GameManager.FNpcManage.RevInitFNpc(s, ref i));
            On(C_Type_Login, 19, (string s, ref int i) => WL.GameManager.FNpcManage.RevLoginInitGoFightFNpc(s, ref i));

            // 12 地圖: 子類型 1 為進入場景時 CMap 送出的 12/1 的回覆 (場景 NPC 狀態, 每筆 14 bytes);
            // 105 ~ 115 為 NowScene 各處理者註解中的封包編號 (AC105 ...)
            On(C_Type_Map, 1, NowScene.RevInitMNpcStatus);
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
            On(byThing, 17, (string s, ref int i) => CTrafficManage.RevThrowTraffic(s, ref i));
            On(byThing, 18, (string s, ref int i) => CTrafficManage.RevThrowTrafficOrg(s, ref i));
            On(byThing, 19, CTrafficManage.RevTrafficDurable);
            On(byThing, 20, CTrafficManage.RevTrafficBroken);
            On(byThing, 21, CTrafficManage.RevUseTrafficToMe);

            // 151 快遞 (E_SendPackageSort.eServer_Deliver, 子類型 E_Deliver): 1 請求的結果, 3 開始, 4 停止; 完成訊息沒有請求, 用未用的 5
            byte byDeliver = (byte)Game.Type.E_SendPackageSort.eServer_Deliver;
            On(byDeliver, (byte)Game.Type.E_Deliver.eDelReqH, (string s, ref int i) => UIHandle.TransportForm.RevDeliverMsg(s, ref i));
            On(byDeliver, (byte)Game.Type.E_Deliver.eDelAccl, (string s, ref int i) => UIHandle.TransportForm.RevDeliverMode(s, ref i));
            RegisterHandler(byDeliver, (byte)Game.Type.E_Deliver.eDelStop, delegate (string s) { UIHandle.TransportForm.RevDoStop(); });
            On(byDeliver, 5, (string s, ref int i) => UIHandle.TransportForm.RevDeliverInfo(s, ref i));
        }

        /// <summary>地圖的主類型 (CMap 進入場景時送出 12/1)</summary>
        public const byte C_Type_Map = 12;

        // 子類型之後為轉場景的資料
        private static void RevChangeScene(string s)
        {
            int iPos = 1;
            if (WL.InGamePlayer != null) WL.InGamePlayer.RevChangeScene(s, ref iPos);
        }
    }
}
