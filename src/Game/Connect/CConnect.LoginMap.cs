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
        }

        // 子類型之後為轉場景的資料
        private static void RevChangeScene(string s)
        {
            int iPos = 1;
            if (WL.InGamePlayer != null) WL.InGamePlayer.RevChangeScene(s, ref iPos);
        }
    }
}
