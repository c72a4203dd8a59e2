/*
 * Registers the client's receive handlers for item, equipment, storage, experience box, bank,
 * trade, vending, smithing, mall, NPC shop, trash can and house shelf packets, each keyed by a
 * main type and a subtype. RegisterHandler takes a lambda that gets only the packet string. On
 * takes a delegate that also gets a read position by ref, so parsing continues from where the
 * dispatcher points. Replies reuse the main type and subtype of the request they answer.
 * Server-pushed messages take free subtypes, most of them from C_Kind_ItemUnused (0xF0) upward.
 * Almost every handler forwards to a manager; only the NPC shop handler also adjusts gold itself.
 */
using System;
using Game.Logic;
using Game.Type;

namespace Game.Connect
{
    /// <summary>
    /// 物品, 裝備, 倉庫, 銀行, 交易, 商店, 打造與儲值的收到封包 (依主類型與子類型登記).
    /// 回覆與送出的要求同一主類型與子類型; 伺服器主動送來而沒有要求的, 取未用的編號 (註明於旁).
    /// </summary>
    public partial class CConnect
    {
        /// <summary>沒有要求的回覆所取的未用子類型, 自此起 (在共用的主類型 23, 62, 156 之下)</summary>
        public const byte C_Kind_ItemUnused = 0xF0;

        /// <summary>
        /// Each block binds its main type to a local byte constant, so the subtype registrations
        /// under it stay short. To add a server-pushed message, take the next free offset in its
        /// block, so that it does not reuse a request subtype under the same main type.
        /// </summary>
        partial void RegisterItemHandlers()
        {
            // --- 156 玩家物品 (E_Connect.CM_PlayerThing); 這些處理者自位置 1 讀起, 收到整個封包 (子類型在位置 0)
            const byte T = (byte)E_Connect.CM_PlayerThing;
            // 2 移動物品 (答 SedMoveItem 的 CM_MoveItem: 原格, 數量, 目標格)
            RegisterHandler(T, (byte)E_Connect.CM_MoveItem, s => WL.GameManager.ThingManage.RevMoveItem(s));
            // 4 使用物品 (答 CM_UseThing): 用掉的格與數量
            RegisterHandler(T, (byte)E_Connect.CM_UseThing, s => WL.GameManager.ThingManage.RevDelItemIdx(s));
            // 6 丟棄 (答 CM_ThrowItem; SedThrowThing 的註解: 伺服器以 ThrowSpecItemCheck 要確認)
            On(T, (byte)E_Connect.CM_ThrowItem, (string s, ref int i) => WL.GameManager.ThingManage.ThrowSpecItemCheck(s, ref i));
            // 7 確認丟棄 (答 ThrowSpecItemOK 的 CM_ThrowItem2): 刪去的格與數量
            RegisterHandler(T, (byte)E_Connect.CM_ThrowItem2, s => WL.GameManager.ThingManage.RevDelItemIdx(s));
            // 以下沒有要求: 未用的編號 C_Kind_ItemUnused 起
            RegisterHandler(T, C_Kind_ItemUnused, s => WL.GameManager.ThingManage.RevPlayerThing(s));          // 整個背包
            // C_Kind_ItemUnused + 1 is 0xF1 (241). The offsets used here stop at + 6 (0xF6), so
            // every subtype still fits in a byte.
            On(T, C_Kind_ItemUnused + 1, (string s, ref int i) => WL.GameManager.ThingManage.RevGetItem(s, ref i));  // 得到物品 (不指定格)
            RegisterHandler(T, C_Kind_ItemUnused + 2, s => WL.GameManager.ThingManage.RevAddItemIdx(s));       // 物品加到指定格
            On(T, C_Kind_ItemUnused + 3, (string s, ref int i) => WL.GameManager.ThingManage.RevDelItem(s, ref i));  // 依編號刪去
            // Equipment break notices share main type 156 with ordinary item moves; only the
            // subtype tells them apart.
            RegisterHandler(T, C_Kind_ItemUnused + 4, s => WL.GameManager.ThingManage.RevDamageInfo(s));       // 裝備毀壞提示
            On(T, C_Kind_ItemUnused + 5, (string s, ref int i) => WL.GameManager.ThingManage.RevFNpcFightDamage(s, ref i));  // 跟隨者裝備耐久
            RegisterHandler(T, C_Kind_ItemUnused + 6, s => WL.GameManager.ThingManage.RevDamageEquip(s));      // 裝備耐久

            // --- 84 裝備 (E_ClientToServerType.EquipCtsBigId, 子類型 E_EquipCtsSmallId); 處理者自位置 1 讀起
            const byte E = (byte)E_ClientToServerType.EquipCtsBigId;
            // Unequip replies go to EquipManage, while the matching equip replies below go to
            // ThingManage.
            RegisterHandler(E, (byte)E_EquipCtsSmallId.UnFitEquip, s => WL.GameManager.EquipManage.RevEquipToItem(s));
            RegisterHandler(E, (byte)E_EquipCtsSmallId.UnFitEquipToNpcByIndex, s => WL.GameManager.EquipManage.RevEquipToItemFNpc(s));
            RegisterHandler(E, (byte)E_EquipCtsSmallId.FitEquip, s => WL.GameManager.ThingManage.RevItemIdxToEquip(s));
            // Subtype FitEquipToNpcByIndex + 1 is registered just after this line for the full
            // equipment list, so that enum must not gain a member with that value.
            RegisterHandler(E, (byte)E_EquipCtsSmallId.FitEquipToNpcByIndex, s => WL.GameManager.ThingManage.RevItemIdxToEquipFNpc(s));
            // 全部裝備 (沒有要求: 未用的編號, 接在 E_EquipCtsSmallId 之後)
            RegisterHandler(E, (byte)E_EquipCtsSmallId.FitEquipToNpcByIndex + 1, s => WL.GameManager.EquipManage.RevFitEquip(s));

            // --- 90 倉庫 (E_Sendtype.fmTYPE__Storage): 3 取放 (答 E_StorageSend.GetBoxItem, 第一個 byte 為操作)
            On((byte)E_Sendtype.fmTYPE__Storage, (byte)E_StorageSend.GetBoxItem, (string s, ref int i) => WL.GameManager.StorageManager.RevMutiBoxResult(s, ref i));
            // --- 91 經驗盒 (E_Sendtype.fmTYPE_SoulLeaves): 1 存入 (答 E_SPSend.SPBOX_REQUEST); 清空與用掉沒有要求: 未用的 2, 3
            const byte X = (byte)E_Sendtype.fmTYPE_SoulLeaves;
            // Under main type 91, SPBOX_REQUEST is 1, so the + 1 and + 2 registrations below are
            // subtypes 2 and 3.
            On(X, (byte)E_SPSend.SPBOX_REQUEST, (string s, ref int i) => WL.GameManager.StorageManager.RevStoreExpP(s, ref i));
            On(X, (byte)E_SPSend.SPBOX_REQUEST + 1, (string s, ref int i) => WL.GameManager.StorageManager.RevClearExpP(s, ref i));
            On(X, (byte)E_SPSend.SPBOX_REQUEST + 2, (string s, ref int i) => WL.GameManager.StorageManager.RevUseExpP(s, ref i));

            // --- 30 銀行 (G_SmallType.Mo_Bank; CUI_BankForm 送 1 取出, 2 存入, 4 背包到銀行; CUI_BankGridForm 送 3 銀行內移動, 5 銀行到背包)
            const byte B = (byte)G_SmallType.Mo_Bank;
            // The packet string is ignored; the reply only stops the bank form's draw animation.
            RegisterHandler(B, 1, s => CBankThingManage.RevBankFormStopDrawAnimated());
            RegisterHandler(B, 2, s => CBankThingManage.RevBankFormStopSaveAnimated());
            // A method group is passed directly, so RevMoveItem must have the same (string, ref
            // int) signature as the lambdas used with On.
            On(B, 3, CBankThingManage.RevMoveItem);
            On(B, 4, (string s, ref int i) => CBankThingManage.RevGetItemIdx(s, ref i));
            // Subtype 5 (bank to backpack) is routed to RevDelItemIdx.
            On(B, 5, (string s, ref int i) => CBankThingManage.RevDelItemIdx(s, ref i));
            // 11 解鎖格子 (PacketTypes.C_Type_030_ReleaseLockBankGrid)
            On(B, Game.PacketType.PacketTypes.C_Type_030_ReleaseLockBankGrid, CBankThingManage.RevReleaseBankGridResult);
            // 沒有要求: 未用的 6 ~ 9 (全部物品, 得到物品, 依編號刪去, 錢莊金額)
            // 全部物品: NPC 事件中送來時開銀行 (CUI_BankForm 只在事件中或用道具開啟時顯示, 否則自行關上)
            On(B, 6, (string s, ref int i) => { CBankThingManage.RevInitThing(s, ref i); UIHandle.UI_BankForm.Appear(); });
            // Subtypes 7 and 8 are pushed by the server with no request.
            On(B, 7, CBankThingManage.RevGetItem);
            On(B, 8, CBankThingManage.RevDelItem);
            // With no in-game player, the bank gold packet is dropped without being read.
            On(B, 9, (string s, ref int i) => { if (WL.InGamePlayer != null) WL.InGamePlayer.RevInitBankGold(s, ref i); });

            // --- 25 交易 (E_PacketIDType.TradeItem): 1 邀請 (CTradeItemManager 送 25/1) → 開始, 2 回覆 (E_TradeItem_ID.ReplyTradeItem) → 結果, 3 確認 → 對方內容
            const byte R = (byte)E_PacketIDType.TradeItem;
            // Subtype 1 is a literal because E_TradeItem_ID starts at 2.
            On(R, 1, (string s, ref int i) => WL.GameManager.TradeItemManager.RevStartTrade(s, ref i));
            // Every reply to a trade invitation goes to RevFail.
            On(R, (byte)E_TradeItem_ID.ReplyTradeItem, (string s, ref int i) => WL.GameManager.TradeItemManager.RevFail(s, ref i));
            On(R, (byte)E_TradeItem_ID.ConfirmTradeItem, (string s, ref int i) => WL.GameManager.TradeItemManager.RevTradeInfo(s, ref i));

            // --- 23 玩家 (PacketTypes.C_Type_Players) 之下本區的子類型
            const byte P = Game.PacketType.PacketTypes.C_Type_Players;
            // 擺攤: 30 擺攤, 31 收攤, 33 購買 (CUI_VenderForm 送出的), 32 瀏覽他人攤位 (PacketTypes.C_Type_Players_32, 無人送出)
            On(P, Game.PacketType.PacketTypes.C_Type_Players_30, (string s, ref int i) => WL.GameManager.VenderManager.RevSetVender(s, ref i));
            On(P, Game.PacketType.PacketTypes.C_Type_Players_31, (string s, ref int i) => WL.GameManager.VenderManager.RevUnSetVender(s, ref i));
            // Subtype 32 is registered even though nothing sends it.
            On(P, Game.PacketType.PacketTypes.C_Type_Players_32, (string s, ref int i) => WL.GameManager.VenderManager.RevLookOtherVenderInfo(s, ref i));
            On(P, Game.PacketType.PacketTypes.C_Type_Players_33, (string s, ref int i) => WL.GameManager.VenderManager.RevMsg(s, ref i));
            // 84 修理 (C_Type_Players_RepairItem): 耐久度重設
            On(P, Game.PacketType.PacketTypes.C_Type_Players_RepairItem, (string s, ref int i) => WL.GameManager.ThingManage.RevSomeThingDamage(s, ref i));
            // 86 分解 (C_Type_Players_DismantleItem): 分解掉的物品消失
            On(P, Game.PacketType.PacketTypes.C_Type_Players_DismantleItem, (string s, ref int i) => WL.GameManager.ThingManage.RevDamageSomeThing(s, ref i));
            // 100 鍛造 (EGMTItemID.EGM_ItemBeat): 新的鍛造等級
            On(P, (byte)EGMTItemID.EGM_ItemBeat, (string s, ref int i) => WL.GameManager.SmithingManager.RevReinForceSuccess(s, ref i));
            // 105 剪縫工作包 (CUI_SewingKitForm 送 23/105)
            On(P, 105, (string s, ref int i) => { if (UIHandle.SewingKitForm) UIHandle.SewingKitForm.RevResult(s, ref i); });
            // 137 裝備強化 (CUI_EquipStrong 送 23/137): 新的強化值
            On(P, 137, (string s, ref int i) => WL.GameManager.SmithingManager.RevEnhaceSuccess(s, ref i));
            // 沒有要求: 未用的編號 C_Kind_ItemUnused 起
            On(P, C_Kind_ItemUnused, (string s, ref int i) => WL.GameManager.VenderManager.RevOtherSetVender(s, ref i));   // 他人擺攤
            // Failure notices carry no data, so the packet string is ignored.
            RegisterHandler(P, C_Kind_ItemUnused + 1, s => WL.GameManager.SmithingManager.RevReinForceFail());                       // 鍛造失敗
            RegisterHandler(P, C_Kind_ItemUnused + 2, s => WL.GameManager.SmithingManager.RevEnhaceFail());                          // 強化失敗

            // --- 75 商城 (CShoppingManager 送 1 購買, 3 / 7 鍛造, 5 紅利購買, 8 兌換)
            const byte S = 75;
            // Purchase (1) and bonus purchase (5) share RevSavePoint; smithing replies 3 and 7
            // share RevBeatResult.
            On(S, 1, (string s, ref int i) => WL.GameManager.ShoppingManager.RevSavePoint(s, ref i));
            On(S, 5, (string s, ref int i) => WL.GameManager.ShoppingManager.RevSavePoint(s, ref i));
            On(S, 3, (string s, ref int i) => WL.GameManager.ShoppingManager.RevBeatResult(s, ref i));
            On(S, 7, (string s, ref int i) => WL.GameManager.ShoppingManager.RevBeatResult(s, ref i));
            On(S, 8, (string s, ref int i) => WL.GameManager.ShoppingManager.RevPurpleDiamond(s, ref i));
            // 沒有要求: 未用的 9 起
            On(S, 9, (string s, ref int i) => WL.GameManager.ShoppingManager.RevSerOpenSet(s, ref i));
            // Subtypes 9 to 16 are server-pushed mall messages with no request.
            On(S, 10, (string s, ref int i) => WL.GameManager.ShoppingManager.RecvCardAddPointResult(s, ref i));
            On(S, 11, (string s, ref int i) => WL.GameManager.ShoppingManager.RevDayFloatShop(s, ref i));
            On(S, 12, (string s, ref int i) => WL.GameManager.ShoppingManager.RevAllLimitInfo(s, ref i));
            On(S, 13, (string s, ref int i) => WL.GameManager.ShoppingManager.RevOneLimitInfo(s, ref i));
            On(S, 14, (string s, ref int i) => WL.GameManager.ShoppingManager.RevDBLimitItemInfo(s, ref i));
            On(S, 15, (string s, ref int i) => WL.GameManager.ShoppingManager.RevPurpleBuyInfo(s, ref i));
            // Subtypes 17 and 18 follow 16 and carry the login catalogues.
            On(S, 16, (string s, ref int i) => WL.GameManager.ShoppingManager.RevPurpleShopInfo(s, ref i));
            // 登入時的商城目錄 (一般, 紅利): 沒有請求, 用未用的 17, 18
            On(S, 17, (string s, ref int i) => WL.GameManager.ShoppingManager.DoGetMenuInLogin(s, ref i));
            // The second login catalogue is the bonus one and has its own handler.
            On(S, 18, (string s, ref int i) => WL.GameManager.ShoppingManager.DoGetMenuInLogin2(s, ref i));

            // --- 89 NPC 商店購買 (M_PRO.B_C_IT_PLAYER / M_SubA.SO_NPCDOSell): 買到的物品
            // 回覆不帶金額: 依物品資料的售價 (同 CUI_NpcStoreForm 算的總價, 亮出半價卡時半價) 自身上的錢扣除
            On((byte)M_PRO.B_C_IT_PLAYER, (byte)M_SubA.SO_NPCDOSell, delegate (string s, ref int i)
            {
                // iAt is a copy of i, so the item ID and count can be read without moving the
                // shared position; RevGetItem then reads the same bytes again from i.
                int iAt = i;
                // The first ushort after the position is the item ID.
                ushort wItem = CBaseConnect.PacketReadOne<ushort>(s, ref iAt);
                // The next ushort is the count. Example: price 120 and count 3 give 360 gold.
                int iGold = Game.Data.DataMgrs.ItemData.GetOneItem(wItem).Price * CBaseConnect.PacketReadOne<ushort>(s, ref iAt);
                // The item is added before the gold is deducted.
                WL.GameManager.ThingManage.RevGetItem(s, ref i);
                // If the item in Equip[6] is a half-price item, the total is halved with integer
                // division: 360 becomes 180, and 361 becomes 180.
                if (Game.Data.DataMgrs.ItemData.IsHalfStorePriceItem(WL.InGamePlayer.Equip[6].ID)) iGold /= 2;
                // The reply carries no amount, so the deducted gold comes only from this local
                // calculation.
                WL.InGamePlayer.DelGold(iGold);
            });
            // --- 27/2 賣給 NPC (CUI_SaleToNpcForm 的 C_TradeKindByte / C_TradeCommandByte): 收據
            On(27, 2, (string s, ref int i) => WL.GameManager.ThingManage.RevSellItemMsg(s, ref i));
            // --- 155/1 垃圾桶回收 (EMsgCmd.TRASHCAN_CMD / ETRAHSCAN_CMD_Kind.ET_TRASHCAN_RECYCLE_CMD): 回收掉的格與數量
            RegisterHandler((byte)EMsgCmd.TRASHCAN_CMD, (byte)ETRAHSCAN_CMD_Kind.ET_TRASHCAN_RECYCLE_CMD, s => WL.GameManager.ThingManage.RevDelItemIdx(s));

            // --- 62 家 (CUtensilManage.C_MT_House) 之下的架子擺售: 沒有要求, 未用的編號 C_Kind_ItemUnused 起
            const byte H = CUtensilManage.C_MT_House;
            // Under main type 62, the shelf messages take subtypes 0xF0, 0xF1 and 0xF2.
            On(H, C_Kind_ItemUnused, (string s, ref int i) => WL.GameManager.ShelfManager.RevShelfSellItem(s, ref i));
            On(H, C_Kind_ItemUnused + 1, (string s, ref int i) => WL.GameManager.ShelfManager.RevShelfRetrieveSellItem(s, ref i));
            // Buying from a shelf uses the third of these three server-pushed subtypes.
            On(H, C_Kind_ItemUnused + 2, (string s, ref int i) => WL.GameManager.ShelfManager.RevBuyShelfItem(s, ref i));
        }
    }
}
