using System;
using System.Collections.Generic;
using UnityEngine;
using Game.Utility;
using Game.Type;
using Game.Download;

namespace Game.Logic
{
    public static class UIHandle
    {
        static GameObject m_oCodeParent = null;
        static Dictionary<String, FuncAfterDownloadDo> FCompleteDownloadDoMap = new Dictionary<string, FuncAfterDownloadDo>(); // 下載完畢後讀取的方法
        static Dictionary<MonoBehaviour, RUIMngInfo> FFloatingUIMap = new Dictionary<MonoBehaviour, RUIMngInfo>(); // 浮動中介面,可被自動管理: 例如父子嵌套設計、介面被開啟關閉後則序數自動更新....等
        static Dictionary<String, MonoBehaviour> FOtherWiseUIList = new Dictionary<String, MonoBehaviour>(); //其他不歸類於上面,但是是代碼控制介面、或者是為了表現各式特效存在的介面、物件
        // 父子特效物件,
        // 例如:
        /*  1. 一般子ActiveSelf 與父的ActiveSelf的關係 => 一樣
            2. 一般子ActiveSelf 與父的ActiveSelf的關係 => 反,但是一樣會被深度修正, 一般彈出訊息介面
            3. 獨立物件
        */
        static List<GameObject> FCurrentAppearFormList = new List<GameObject>(); // 當前遊戲物件, 按照開啟序號排序
        static Dictionary<GameObject, Dictionary<GameObject, int>> FForm_PanelDepth = new Dictionary<GameObject, Dictionary<GameObject, int>>(); // 介面,物件與內部子深度值 (<表單,<單個Pane,該單個原深度值或0>)
        public static GameObject FCurrentOnTopForm = null;                          // 當前序號為0者
        static Joystick m_cJoystickCtrl = null;
        static CUI_HotKeyForm m_UI_HotKeyForm = null;
        static CUI_MiniMapForm m_UI_MiniMapForm = null;                             // 小地圖
        static Game.Show.UI.CUI_WarningMsgForm m_WLF_WarningMsgForm = null;         // 螢幕警告介面
        static Game.Show.UI.CShortMsgForm m_AC_ShortMsgForm = null;                 // 未來的系統訊息傳送
        static Game.Show.UI.TSe_TalkMsgFormPlus m_Se_TalkMsgFormPlus = null;        // 對話
        static CBlackMask m_cBlackMask = null;                                      // 黑幕漸入
        static CLevelUPAniManager m_cLevelUPAni = null;                             // 升級特效
        static Game.Show.UI.CUI_TaskViewForm m_UI_TaskViewForm = null;              // 任務
        static Game.Show.UI.CUI_ItemForm m_UI_ItemForm = null;                      // 物品欄
        static CUI_PianoForm m_UI_PianoForm = null;                                 // 演奏面板
        static CUI_BlackBoard m_UI_BlackBoardForm = null;                           // 黑板
        static CUI_Doorplate m_UI_DoorplateForm = null;                             // 公告
        static Game.Show.UI.CUI_SkillForm m_UI_SkillForm = null;                    // 技能
        static Game.Show.UI.CUI_ComPoundForm m_UI_ComPoundForm = null;              // 合成
        static CUI_GroupForm m_cUI_GroupForm = null;                                // 標靶
        static CUI_ThrowOrDropNumForm m_UI_ThrowOrDropNumForm = null;
        static CUI_BattleSkill m_cBattleSkillForm = null;
        static CUI_SewingKitForm m_SewingKitForm = null;                            // 剪縫工作包
        static CUI_SmithingForm m_SmithingForm = null;                              // 打鐵工具包
        static CUI_SaleToNpcForm m_cSaleToNpcForm = null;                           // 賣東西給NPC
        static CUI_NpcStoreForm m_cNpcStoreForm = null;                             // 商店NPC
        static CUI_INNForm m_cINNForm = null;                                       // 旅行人
        static Game.Show.UI.CUI_BankForm m_UI_BankForm = null;                      // 銀行
        static CUI_BankGridForm m_UI_BankGridForm = null;                           // 銀行格子
        static CUI_SystemForm m_UI_SystemForm = null;                               // 系統
        static CUI_AutoPlayForm m_UI_AutoPlayForm = null;                           // 自動打坐
        static CUI_VenderForm m_VenderForm = null;                                  // 擺攤
        static Game.Logic.CUI_ShelfForm m_ShelfForm = null;                         // 架子
        static CUI_ActivityListForm m_UI_ActivityForm = null;                       // 活動
        static CUI_Shop m_UI_ShopForm = null;                                       // 商城
        static CUI_ADToShopForm m_UI_ADToShopForm = null;                           // 賣東西換金幣
        static CUI_TransferForm m_TransferForm = null;                              // 傳送門
        static CUI_Form_TreasureMap m_TreasureMapForm = null;                       // 藏寶圖
        static COutLineExerciseForm m_OutLineExerciseForm = null;                   // 離線
        static CUI_LotteryForm m_LotteryForm = null;                                // 刮刮卡
        static CUI_PotentialEnergyForm m_PotentialEnergyForm = null;                // 潛能
        static CUI_LostPropertyForm m_LostPropertyForm = null;                      // 犬兒的失物管理
        static CUI_ExchangeCardForm m_ExchangeCardForm = null;                      // 兌換卡
        static CUI_TrafficDesignDrawingForm m_TrafficDesignDrawingForm = null;      // 交通設計圖
        static Game.Show.UI.CUI_TransportForm m_TransportForm = null;               // 財神運鏢
        static CUI_TransportGridForm m_TransportGridForm = null;                    // 財神運鏢格
        static CUI_PetCareerForm m_PetCareerForm = null;                            // 寵物技能培養
        static CUI_ConfuseStoneForm m_ConfuseStoneForm = null;                      // 噬魂石
        static CUI_GasStorageForm m_GasStorageForm = null;                          // T車找詹妞兒
        static CUI_PicnicBoxFormForFight m_PicnicBoxFormForFight = null;            // 野餐格(出戰用)
        static CUI_RepairForm m_RepairForm = null;                                  // 露莉亞狡兔修理
        static CUI_MaintainForm m_MaintainForm = null;                              // 露莉亞嬌兔保養
        static CUI_TrashCanForm m_TrashCanForm = null;                              // 詹妞兒獵者評論垃圾桶
        static CUI_BookCaseStorageForm m_BookCaseStorageForm = null;                // 書櫃覯蹟
        static CUI_BookDeskStorageForm m_BookDeskStorageForm = null;                // 書桌覯蹟
        static CUI_PicnicBoxForm m_PicnicBoxForm = null;                            // 野餐格
        static CUI_PledgeBoxForm m_PledgeBoxForm = null;                            // 質押格
        static CUI_OrgOccupiedBattleForm m_OrgOccupiedBattleForm = null;            // 組織據點選單
        static CUI_ConundrumGameForm m_ConundrumGameForm = null;                    // 猜拳
        static CUI_RepairVehicleForm m_RepairVehicleForm = null;                    // 露莉亞狡兔修理車輛
        static CUI_KeepPetForm m_KeepPetForm = null;                                // 寵物保管
        static CUI_PetvaryForm m_PetvaryForm = null;                                // 強化仙篆變身   
        static CUI_DuplicationForm m_DuplicationForm = null;                        // 副本
        static CUI_CooperateFightForm m_CooperateFightForm = null;                  // 同心協力合戰界面
        static CUI_RouteHappyForm m_RouteHappyForm = null;                          // 月寒霜寒騎跌樂
        static CUI_CatchDollsForm m_CatchDollsForm = null;                          // 抓娃娃
        static CUI_SlotmachForm1 m_SlotmachForm1 = null;                            // 老虎機
        static CUI_SlotmachForm2 m_SlotmachForm2 = null;                            // 大老虎機
        static CUI_SlotmachForm3 m_SlotmachForm3 = null;
        static CUI_PuzzleGameForm m_MarioThirdFrom = null;                          // 瑪莉奧歐尼第三次登場界面
        static CUI_DismantleForm m_DismantleForm = null;                            // 拆散道具確認界面
        static CUI_GPSForm m_GPSForm = null;                                        // GPS介面
        static CUI_EmotionActionForm m_EmotionActionForm = null;                    // 互動動作按鈕介面
        static CAdvertisementForm m_AdvertisementForm = null;                       // 歸檔: 某個版本的廣告, 因應平台規範製作  廣告倒閉後將這個維持歸檔
        static Game.Show.UI.CUI_ChangeHouseForm m_UI_ChangeHouseForm = null;        // 是否切屋
        static CUI_MoneyBankForm m_uiMoneyBankForm = null;                          // 儲錢罐存錢界面
        static CUI_Exchange m_UI_ExchangeForm = null;                               // 交易面板
        static CUI_ClickPlayer m_UI_ClickPlayerForm = null;                         // 點選其他角色彈出的選單
        static CUI_FriendForm m_UI_FriendForm = null;                               // 好友群組介面
        static CUI_PlayerList m_UI_PlayerListForm = null;                           // 玩家列表
        static CUI_GuildForm m_UI_GuildForm = null;                                 // 組織介面
        static CUI_CreateGuildForm m_UI_CreateGuildForm = null;                     // 創建組織
        static CUI_RecommendGuildForm m_UI_RecommendGuildForm = null;               // 推薦組織
        static CUI_ApronForm m_UI_ApronForm = null;                                 // 圍裙
        static Game.Show.UI.CUI_StorageForm m_UI_StorageForm = null;                // 倉庫介面
        static CUI_Storage5in1Form.CUI_StorageGrid50Form m_UI_StorageGrid50Form = null; // 個人倉格
        static CUI_Storage5in1Form.CUI_StorageGrid10Form m_UI_StorageGrid10Form = null; // 組織倉格
        static CUI_Storage5in1Form.CUI_StorageGrid5Form m_UI_StorageGrid5Form = null; // 通緝屍體格
        static CUI_Storage5in1Form.CUI_StorageGrid4Form m_UI_CarcaseGrid4Form = null; // 標本格
        static CUI_NewChatMsgForm m_UI_NewChatMsgForm = null;                       // 聊天視窗
        static CUI_TransportationForm m_UI_TransportationForm = null;               // 水六地圖截圖介面
        static CUI_MissionGuideForm m_cUI_MissionGuideForm = null;                  // 任務導引
        static CUI_DrawbadgeForm m_UI_DrawbadgeForm = null;                         // 配戴頭銜者點擊(徹底刪除若是上述方法動到 , 此處也禁用)
        static CUI_TradePetForm m_UI_TradePetForm = null;                           // 交易寵物欄
        static Game.Show.UI.CUI_TradeItemForm m_UI_TradeItemForm = null;            // 物品交易主面板
        static CUI_TradeItemOwnGridForm m_UI_TradeItemOwnGridForm = null;           // 自己格子面板
        static CUI_TradeItemOtherGridForm m_UI_TradeItemOtherGridForm = null;       // 別人格子面板
        static CUI_TradeUtensilForm m_UI_TradeUtensilForm = null;                   // 交易工具欄
        static CUI_PkForm m_UI_PkForm = null;                                       // 切磋競技場_選單
        static CFightBottomUI m_UI_FightBottom = null;                              // 戰鬥底座
        static CUI_LinkToExchange m_UI_LinkToExchange = null;                       // 連到網頁下一步 + 撕獎券
        static CUI_CareerForm m_UI_CareerForm = null;
        static CUI_EquipStrong m_UI_EquipStrong = null;                             // 裝備強化
        static CUI_GuildRank m_UI_GuildRank = null;                                 // 組織總排
        static CUI_GuildChest m_UI_GuildChest = null;                               // 組織倉庫
        static CUI_PlayerChangeColor m_UI_PlayerChangeColor = null;                 // 角色變色
        static CUI_StarSystem m_UI_StarSystem = null;                               // 牛欄
        static CStarToSkyManager m_StarToSkyManager = null;                         // 牛欄衝到空特效
        static CUI_TrafficOrgForm m_UI_TrafficOrgForm = null;                       // 交通組織
        static CUI_BlessBallon m_UI_BlessBallon = null;                             // 祝福氣球
        static CUI_WeddingForm m_UI_WeddingForm = null;                             // 婚禮收禮物/追仙果/娃娃機/宣誓獎池....領獎池
        static CUI_MarryCardForm m_UI_MarryCardForm = null;                         // 婚禮邀請卡
        static CUI_PokeGame m_UI_PokeGameForm = null;                               // 撿紅心


        static GameObject MyCodeObj
        {
            get
            {
                if (WL.GameClosed || !Application.isPlaying) return null;
                if (!m_oCodeParent)
                {
                    m_oCodeParent = new GameObject("LogicUIHandle");
                    GameObject.DontDestroyOnLoad(m_oCodeParent);
                }
                return m_oCodeParent;
            }
        }
        public static void OnGameFinalize()
        {
            if (FCurrentOnTopForm != null)
            {
                FCurrentOnTopForm.DestroyAndGC();
                FCurrentOnTopForm = null;
            }
            if (FCurrentAppearFormList != null && FCurrentAppearFormList.Count > 0)
            {
                for (int ii = 0; ii < FCurrentAppearFormList.Count; ii++)
                {
                    FCurrentAppearFormList[ii].DestroyAndGC();
                    FCurrentAppearFormList[ii] = null;
                }
                FCurrentAppearFormList.Clear();
            }
            FCompleteDownloadDoMap.Clear();
            if (FOtherWiseUIList != null && FOtherWiseUIList.Count > 0)
            {
                foreach (KeyValuePair<string, MonoBehaviour> oUI in FOtherWiseUIList)
                {
                    if (oUI.Value != null)
                    {
                        oUI.Value.DestroyAndGC();
                    }
                }
                FOtherWiseUIList.Clear();
            }
            if (FFloatingUIMap != null && FFloatingUIMap.Count > 0)
            {
                foreach (KeyValuePair<MonoBehaviour, RUIMngInfo> oUI in FFloatingUIMap)
                {
                    if (oUI.Key != null)
                    {
                        oUI.Key.DestroyAndGC();
                    }
                }
                FFloatingUIMap.Clear();
            }
            if (FForm_PanelDepth != null && FForm_PanelDepth.Count > 0)
            {
                foreach (KeyValuePair<GameObject, Dictionary<GameObject, int>> oForm in FForm_PanelDepth)
                {
                    Dictionary<GameObject, int> cDictTmp = oForm.Value;
                    if (cDictTmp != null) cDictTmp.Clear();
                    cDictTmp = null;
                }
                FForm_PanelDepth.Clear();
            }
            m_oCodeParent.DestroyAndGC();
        }
        /// <summary>
        /// 註冊下載後執行的函式
        /// </summary>
        /// <param name="strDownloadFileName"></param>
        /// <param name="FDo"></param>
        public static void RegisterDownloadDo(String strDownloadFileName, FuncAfterDownloadDo FDo)
        {
            if (FDo == null)
                return;
            if (FCompleteDownloadDoMap.ContainsKey(strDownloadFileName))
            {
                if (FCompleteDownloadDoMap[strDownloadFileName] != null)
                    return;
                else
                {
                    FCompleteDownloadDoMap[strDownloadFileName] = FDo;
                    return;
                }
            }
            FCompleteDownloadDoMap.Add(strDownloadFileName, FDo);
        }
        public static void ClearRegisterDownloadFunc(String strDownloadFileName)
        {
            FCompleteDownloadDoMap.Remove(strDownloadFileName);
        }
        
        public static bool DoOnComplete(COneDownloadRec cCompleteDown)
        {
            if (!FCompleteDownloadDoMap.ContainsKey(cCompleteDown.DownloadFileName))
            {
                if (WL.IsDeveLogDownload)
                    WL.DebugLog.AddWarningLog(cCompleteDown.DownloadFileName + "沒有註冊下載後讀取方法的函式!");
                return false;
            }
            return FCompleteDownloadDoMap[cCompleteDown.DownloadFileName](cCompleteDown);
        }
        /// <summary>
        /// 註冊介面給管理器管理,自動管理依照序號呈現該介面
        /// </summary>
        static T RegisterManagedUI<T>(bool bCanBeAllClose = true, bool bNeedDragComp=true)
            where T : CBaseForm
        {
            if (WL.GameClosed) return null; // 切斷遊戲了
            RUIMngInfo oInfo = new RUIMngInfo(bCanBeAllClose, bNeedDragComp);
            string strFormName = typeof(T).Name;
            T oUI = MyCodeObj.GetComponent(strFormName) as T;
            if (oUI == null)
            {   // 加這段是因為,現在asset包不見得讓所有介面不重複,在這裡回傳null了
#if UNITY_EDITOR
                CMW.Start(strFormName, E_MemWatchKind.OnCreate);
                oUI = MyCodeObj.AddComponent(strFormName) as T;
                CMW.Stop();
#else
                CMW.Start(strFormName, E_MemWatchKind.OnCreate);
                oUI = MyCodeObj.AddComponent(strFormName) as T;
                CMW.Stop();
#endif
            }
            if (oUI != null)
            {
                if (!FFloatingUIMap.ContainsKey(oUI))
                    FFloatingUIMap.Add(oUI, oInfo);
                else
                    FFloatingUIMap[oUI] = oInfo;
            }
            return oUI;
        }
        static T RegisterManagedUI2<T>(bool bCanBeAllClose = true, bool bNeedDragComp = true)
            where T : CBaseForm
        {
            if (WL.GameClosed) return null;     // 切斷遊戲了
            RUIMngInfo oInfo = new RUIMngInfo(bCanBeAllClose, bNeedDragComp);
            System.Type tp = typeof(T);
            string strFormName = tp.Name;
            T oUI = MyCodeObj.GetComponent(tp) as T;
            if (oUI == null)
            {   // 加這段是因為,現在asset包不見得讓所有介面不重複,在這裡回傳null了
#if UNITY_EDITOR
                CMW.Start(tp.ToString(), E_MemWatchKind.OnCreate);
                oUI = MyCodeObj.AddComponent(tp) as T;
                CMW.Stop();
#else
                CMW.Start(tp.ToString(), E_MemWatchKind.OnCreate);
                oUI = MyCodeObj.AddComponent(tp) as T;
                CMW.Stop();
#endif
            }
            if (oUI != null)
            {
                if (!FFloatingUIMap.ContainsKey(oUI))
                    FFloatingUIMap.Add(oUI, oInfo);
                else
                    FFloatingUIMap[oUI] = oInfo;
            }
            return oUI;
        }
        static T RegisterOtherWiseMono<T>(string strFormName=null)
            where T:MonoBehaviour
        {
            T oUI = null;
            if (String.IsNullOrEmpty(strFormName))
            {
                strFormName = typeof(T).ToString();
            }

            if (!FOtherWiseUIList.ContainsKey(strFormName))
            {
#if UNITY_EDITOR
                CMW.Start(typeof(T).ToString(), E_MemWatchKind.OnCreate);
                oUI = MyCodeObj.AddComponent<T>();
                CMW.Stop();
#else
                CMW.Start(typeof(T).ToString(), E_MemWatchKind.OnCreate);
                oUI = MyCodeObj.AddComponent<T>();
                CMW.Stop();
#endif
                FOtherWiseUIList.Add(strFormName, oUI);
            }
            else
            {
                oUI = FOtherWiseUIList[strFormName] as T;
                if (!oUI) MyCodeObj.GetComponent<T>();
                if (!oUI)
                {
#if UNITY_EDITOR
                    CMW.Start(typeof(T).ToString(), E_MemWatchKind.OnCreate);
                    oUI = MyCodeObj.AddComponent<T>();
                    CMW.Stop();
#else
                    CMW.Start(typeof(T).ToString(), E_MemWatchKind.OnCreate);
                    oUI = MyCodeObj.AddComponent<T>();
                    CMW.Stop();
#endif
                }
            }
            return oUI;
        }
        /// <summary>
        /// 全關閉所有可以關閉的浮動管理表單
        /// </summary>
        public static void DisappearAllCanCloseForm()
        {
            if (FFloatingUIMap == null || FFloatingUIMap.Count <= 0) return;
            List<MonoBehaviour> cKeyList = new List<MonoBehaviour>(FFloatingUIMap.Keys);

            for (int ii = 0; ii < cKeyList.Count; ii++)
            {
                CBaseForm cForm = cKeyList[ii] as CBaseForm;
                if (!cForm) continue;
                if (FFloatingUIMap[cKeyList[ii]].CanBeAllClose)
                    cForm.Disappear();
            }
            
            cKeyList.Clear(); cKeyList = null;
        }

        /// <summary>
        /// 取得主介面的實體
        /// </summary>
        public static CMainForm MainForm
        {
            get { return CMainForm.Instance; }
        }
        /// <summary>
        /// 取得搖桿控制器
        /// </summary>
        public static Joystick JoystickCtrl
        {
            get
            {
                if (m_cJoystickCtrl == null)
                {
                    m_cJoystickCtrl = Joystick.Instance;
                }
                return m_cJoystickCtrl;
            }
        }
        public static CUI_HotKeyForm UI_HotKeyForm
        {
            get
            {
                if (m_UI_HotKeyForm == null && !WL.GameClosed)
                {
                    m_UI_HotKeyForm = RegisterOtherWiseMono<CUI_HotKeyForm>(null);
                }
                return m_UI_HotKeyForm;
            }
        }
        public static CUI_MiniMapForm UI_MiniMapForm
        {
            get
            {
                if (m_UI_MiniMapForm == null && !WL.GameClosed)
                {
                    m_UI_MiniMapForm = RegisterOtherWiseMono<CUI_MiniMapForm>(null);
                }
                return m_UI_MiniMapForm;
            }
        }
        public static Game.Show.UI.CUI_WarningMsgForm WarningMsgForm
        {
            get
            {
                if (m_WLF_WarningMsgForm == null && !WL.GameClosed)
                {
                    m_WLF_WarningMsgForm = RegisterOtherWiseMono<Game.Show.UI.CUI_WarningMsgForm>("Form_WarningMsg");
                }
                return m_WLF_WarningMsgForm;
            }
        }
        /// <summary>
        /// 顯示系統訊息, Access
        /// </summary>
        public static Game.Show.UI.CShortMsgForm AC_shortMsgForm
        {
            get
            {
                if (m_AC_ShortMsgForm == null && !WL.GameClosed)
                {
                    m_AC_ShortMsgForm = RegisterOtherWiseMono<Game.Show.UI.CShortMsgForm>("AC_ShorMsgForm");
                }
                return m_AC_ShortMsgForm;
            }
        }
        /// <summary>
        /// 顯示與NPC對話, Se
        /// </summary>
        public static Game.Show.UI.TSe_TalkMsgFormPlus Se_TalkMsgFormPlus
        {
            get
            {
                if (m_Se_TalkMsgFormPlus == null && !WL.GameClosed)
                {
                    m_Se_TalkMsgFormPlus = RegisterOtherWiseMono<Game.Show.UI.TSe_TalkMsgFormPlus>("se_TalkMsgFormPlus");
                }
                return m_Se_TalkMsgFormPlus;
            }
        }
        public static CBlackMask BlackMask
        {
            get
            {
                if (m_cBlackMask == null && !WL.GameClosed)
                {
                    m_cBlackMask = RegisterOtherWiseMono<CBlackMask>(null);
                }
                return m_cBlackMask;
            }
        }
        public static CLevelUPAniManager LevelUPAni
        {
            get
            {
                if (m_cLevelUPAni == null && !WL.GameClosed)
                {
                    m_cLevelUPAni = RegisterOtherWiseMono<CLevelUPAniManager>(null);
                }
                return m_cLevelUPAni;
            }
        }
        public static Game.Show.UI.CUI_TaskViewForm UI_TaskViewForm
        {
            get
            {
                if (m_UI_TaskViewForm == null && !WL.GameClosed)
                {
                    m_UI_TaskViewForm = RegisterManagedUI<Game.Show.UI.CUI_TaskViewForm>();
                }
                return m_UI_TaskViewForm;
            }
        }
        /// <summary>
        /// 物品欄
        /// </summary>
        public static Game.Show.UI.CUI_ItemForm UI_ItemForm
        {
            get
            {
                if (m_UI_ItemForm == null && !WL.GameClosed)
                {
                    m_UI_ItemForm = RegisterManagedUI<Game.Show.UI.CUI_ItemForm>();
                    if (m_UI_ItemForm)
                        m_UI_ItemForm.OnBeforeAwake(E_Itemkind.Body, 50);
                }
                return m_UI_ItemForm;
            }
        }
        public static CUI_PianoForm UI_PianoForm
        {
            get
            {
                if (m_UI_PianoForm == null && !WL.GameClosed)
                {
                    m_UI_PianoForm = RegisterManagedUI<CUI_PianoForm>();
                }
                return m_UI_PianoForm;
            }
        }
        public static CUI_BlackBoard UI_BlackBoardForm
        {
            get
            {
                if (m_UI_BlackBoardForm == null && !WL.GameClosed)
                {
                    m_UI_BlackBoardForm = RegisterManagedUI<CUI_BlackBoard>();
                }
                return m_UI_BlackBoardForm;
            }
        }
        public static CUI_Doorplate UI_DoorplateForm
        {
            get
            {
                if (m_UI_DoorplateForm == null && !WL.GameClosed)
                {
                    m_UI_DoorplateForm = RegisterManagedUI<CUI_Doorplate>();
                }
                return m_UI_DoorplateForm;
            }
        }
        public static Game.Show.UI.CUI_SkillForm UI_SkillForm
        {
            get
            {
                if (m_UI_SkillForm == null && !WL.GameClosed)
                {
                    m_UI_SkillForm = RegisterManagedUI<Game.Show.UI.CUI_SkillForm>();
                }
                return m_UI_SkillForm;
            }
        }
        public static Game.Show.UI.CUI_ComPoundForm UI_ComPoundForm
        {
            get
            {
                if (m_UI_ComPoundForm == null && !WL.GameClosed)
                {
                    m_UI_ComPoundForm = RegisterManagedUI<Game.Show.UI.CUI_ComPoundForm>();
                }
                return m_UI_ComPoundForm;
            }
        }
        public static CUI_GroupForm UI_GroupForm
        {
            get
            {
                if (m_cUI_GroupForm == null && !WL.GameClosed)
                {
                    m_cUI_GroupForm = RegisterManagedUI<CUI_GroupForm>();
                }
                return m_cUI_GroupForm;
            }
        }
        public static CUI_ThrowOrDropNumForm UI_ThrowOrDropNumForm
        {
            get
            {
                if (m_UI_ThrowOrDropNumForm == null && !WL.GameClosed)
                {
                    m_UI_ThrowOrDropNumForm = RegisterManagedUI<CUI_ThrowOrDropNumForm>();
                }
                return m_UI_ThrowOrDropNumForm;
            }
        }
        public static CUI_BattleSkill BattleSkillForm
        {
            get
            {
                if( m_cBattleSkillForm == null && !WL.GameClosed)
                {
                    m_cBattleSkillForm = RegisterManagedUI<CUI_BattleSkill>(true, true);
                }
                return m_cBattleSkillForm;
            }
        }
        public static CUI_SewingKitForm SewingKitForm
        {
            get
            {
                if (m_SewingKitForm == null && !WL.GameClosed)
                {
                    m_SewingKitForm = RegisterManagedUI<CUI_SewingKitForm>(true, true);
                }
                return m_SewingKitForm;
            }
        }
        public static CUI_SmithingForm SmithingForm
        {
            get
            {
                if (m_SmithingForm == null && !WL.GameClosed)
                {
                    m_SmithingForm = RegisterManagedUI<CUI_SmithingForm>(true, true);
                }
                return m_SmithingForm;
            }
        }
        public static CUI_SaleToNpcForm SaleToNpcForm
        {
            get
            {
                if (m_cSaleToNpcForm == null && !WL.GameClosed)
                {
                    m_cSaleToNpcForm = RegisterManagedUI<CUI_SaleToNpcForm>(true, true);
                }
                return m_cSaleToNpcForm;
            }
        }
        public static CUI_NpcStoreForm NpcStoreForm
        {
            get
            {
                if (m_cNpcStoreForm == null && !WL.GameClosed)
                {
                    m_cNpcStoreForm = RegisterManagedUI<CUI_NpcStoreForm>(true, true);
                }
                return m_cNpcStoreForm;
            }
        }

        public static CUI_INNForm INNForm
        {
            get
            {
                if (m_cINNForm == null && !WL.GameClosed)
                {
                    m_cINNForm = RegisterManagedUI<CUI_INNForm>(true, true);
                }
                return m_cINNForm;
            }
        }
        public static Game.Show.UI.CUI_BankForm UI_BankForm
        {
            get
            {
                if (m_UI_BankForm == null && !WL.GameClosed)
                {
                    m_UI_BankForm = RegisterManagedUI<Game.Show.UI.CUI_BankForm>();
                }
                return m_UI_BankForm;
            }
        }
        public static CUI_BankGridForm UI_BankGridForm
        {
            get
            {
                if (m_UI_BankGridForm == null && !WL.GameClosed)
                {
                    m_UI_BankGridForm = RegisterManagedUI<CUI_BankGridForm>(true, true);
                }
                return m_UI_BankGridForm;
            }
        }
        public static CUI_SystemForm UI_SystemForm
        {
            get
            {
                if (m_UI_SystemForm == null && !WL.GameClosed)
                {
                    m_UI_SystemForm = RegisterManagedUI<CUI_SystemForm>();
                }
                return m_UI_SystemForm;
            }
        }
        public static CUI_AutoPlayForm UI_AutoPlayForm
        {
            get
            {
                if (m_UI_AutoPlayForm == null && !WL.GameClosed)
                {
                    m_UI_AutoPlayForm = RegisterManagedUI<CUI_AutoPlayForm>();
                }
                return m_UI_AutoPlayForm;
            }
        }
        public static CUI_VenderForm VenderForm
        {
            get
            {
                if (m_VenderForm == null && !WL.GameClosed)
                {
                    m_VenderForm = RegisterManagedUI<CUI_VenderForm>(true, true);
                }
                return m_VenderForm;
            }
        }
        public static CUI_ShelfForm ShelfForm
        {
            get
            {
                if (m_ShelfForm == null && !WL.GameClosed)
                {
                    m_ShelfForm = RegisterManagedUI<CUI_ShelfForm>();
                }
                return m_ShelfForm;
            }
        }
        public static CUI_ActivityListForm UI_ActivityForm
        {
            get
            {
                if (m_UI_ActivityForm == null && !WL.GameClosed)
                {
                    m_UI_ActivityForm = RegisterManagedUI<CUI_ActivityListForm>();
                }
                return m_UI_ActivityForm;
            }
        }
        public static CUI_Shop UI_ShopForm
        {
            get
            {
                if (m_UI_ShopForm == null && !WL.GameClosed)
                {
                    m_UI_ShopForm = RegisterManagedUI<CUI_Shop>();
                }
                return m_UI_ShopForm;
            }
        }
        public static CUI_ADToShopForm UI_ADToShopForm
        {
            get
            {
                if (m_UI_ADToShopForm == null && !WL.GameClosed)
                {
                    m_UI_ADToShopForm = RegisterManagedUI<CUI_ADToShopForm>();
                }
                return m_UI_ADToShopForm;
            }
        }

        public static CUI_TransferForm TransferForm
        {
            get
            {
                if (m_TransferForm == null && !WL.GameClosed)
                {
                    m_TransferForm = RegisterManagedUI<CUI_TransferForm>(true, false);
                }
                return m_TransferForm;
            }
        }
        public static CUI_Form_TreasureMap TreasureMapForm
        {
            get
            {
                if (m_TreasureMapForm == null && !WL.GameClosed)
                {
                    m_TreasureMapForm = RegisterManagedUI<CUI_Form_TreasureMap>(true, false);
                }
                return m_TreasureMapForm;
            }
        }
        public static COutLineExerciseForm OutLineExerciseForm
        {
            get
            {
                if (m_OutLineExerciseForm == null && !WL.GameClosed)
                {
                    m_OutLineExerciseForm = RegisterManagedUI<COutLineExerciseForm>(true, false);
                }
                return m_OutLineExerciseForm;
            }
        }
        public static CUI_LotteryForm LotteryForm
        {
            get
            {
                if (m_LotteryForm == null && !WL.GameClosed)
                {
                    m_LotteryForm = RegisterManagedUI<CUI_LotteryForm>(true, false);
                }
                return m_LotteryForm;
            }
        }
        public static CUI_LostPropertyForm LostPropertyForm
        {
            get
            {
                if (m_LostPropertyForm == null && !WL.GameClosed)
                {
                    m_LostPropertyForm = RegisterManagedUI<CUI_LostPropertyForm>(true, false);
                }
                return m_LostPropertyForm;
            }
        }
        public static CUI_ExchangeCardForm ExchangeCardForm
        {
            get
            {
                if (m_ExchangeCardForm == null && !WL.GameClosed)
                {
                    m_ExchangeCardForm = RegisterManagedUI<CUI_ExchangeCardForm>(true, false);
                }
                return m_ExchangeCardForm;
            }
        }
        public static CUI_TrafficDesignDrawingForm TrafficDesignDrawingForm
        {
            get
            {
                if (m_TrafficDesignDrawingForm == null && !WL.GameClosed)
                {
                    m_TrafficDesignDrawingForm = RegisterManagedUI<CUI_TrafficDesignDrawingForm>(true, false);
                }
                return m_TrafficDesignDrawingForm;
            }
        }
        public static CUI_PotentialEnergyForm PotentialEnergyForm
        {
            get
            {
                if (m_PotentialEnergyForm == null && !WL.GameClosed)
                {
                    m_PotentialEnergyForm = RegisterManagedUI<CUI_PotentialEnergyForm>(true, false);
                }
                return m_PotentialEnergyForm;
            }
        }
        public static Game.Show.UI.CUI_TransportForm TransportForm
        {
            get
            {
                if (m_TransportForm == null && !WL.GameClosed)
                {
                    m_TransportForm = RegisterManagedUI<Game.Show.UI.CUI_TransportForm>(true, false);
                }
                return m_TransportForm;
            }
        }
        public static CUI_TransportGridForm TransportGridForm
        {
            get
            {
                if (m_TransportGridForm == null && !WL.GameClosed)
                {
                    m_TransportGridForm = RegisterManagedUI<CUI_TransportGridForm>(true, false);
                }
                return m_TransportGridForm;
            }
        }
        public static CUI_PetCareerForm PetCareerForm
        {
            get
            {
                if (m_PetCareerForm == null && !WL.GameClosed)
                {
                    m_PetCareerForm = RegisterManagedUI<CUI_PetCareerForm>(true, false);
                }
                return m_PetCareerForm;
            }
        }
        public static CUI_ConfuseStoneForm ConfuseStoneForm
        {
            get
            {
                if (m_ConfuseStoneForm == null && !WL.GameClosed)
                {
                    m_ConfuseStoneForm = RegisterManagedUI<CUI_ConfuseStoneForm>(true, false);
                }
                return m_ConfuseStoneForm;
            }
        }
        public static CUI_GasStorageForm GasStorageForm
        {
            get
            {
                if (m_GasStorageForm == null && !WL.GameClosed)
                {
                    m_GasStorageForm = RegisterManagedUI<CUI_GasStorageForm>(true, false);
                }
                return m_GasStorageForm;
            }
        }
        public static CUI_PicnicBoxFormForFight PicnicBoxFormForFight
        {
            get
            {
                if (m_PicnicBoxFormForFight == null && !WL.GameClosed)
                {
                    m_PicnicBoxFormForFight = RegisterManagedUI<CUI_PicnicBoxFormForFight>(true, false);
                }
                return m_PicnicBoxFormForFight;
            }
        }
        public static CUI_RepairForm RepairForm
        {
            get
            {
                if (m_RepairForm == null && !WL.GameClosed)
                {
                    m_RepairForm = RegisterManagedUI<CUI_RepairForm>(true, false);
                }
                return m_RepairForm;
            }
        }
        public static CUI_MaintainForm MaintainForm
        {
            get
            {
                if (m_MaintainForm == null && !WL.GameClosed)
                {
                    m_MaintainForm = RegisterManagedUI<CUI_MaintainForm>(true, false);
                }
                return m_MaintainForm;
            }
        }
        public static CUI_TrashCanForm TrashCanForm
        {
            get
            {
                if (m_TrashCanForm == null && !WL.GameClosed)
                {
                    m_TrashCanForm = RegisterManagedUI<CUI_TrashCanForm>(true, false);
                }
                return m_TrashCanForm;
            }
        }
        public static CUI_BookCaseStorageForm BookCaseStorageForm
        {
            get
            {
                if (m_BookCaseStorageForm == null && !WL.GameClosed)
                {
                    m_BookCaseStorageForm = RegisterManagedUI<CUI_BookCaseStorageForm>(true, false);
                }
                return m_BookCaseStorageForm;
            }
        }
        public static CUI_BookDeskStorageForm BookDeskStorageForm
        {
            get
            {
                if (m_BookDeskStorageForm == null && !WL.GameClosed)
                {
                    m_BookDeskStorageForm = RegisterManagedUI<CUI_BookDeskStorageForm>(true, false);
                }
                return m_BookDeskStorageForm;
            }
        }
        public static CUI_PicnicBoxForm PicnicBoxForm
        {
            get
            {
                if (m_PicnicBoxForm == null && !WL.GameClosed)
                {
                    m_PicnicBoxForm = RegisterManagedUI<CUI_PicnicBoxForm>(true, false);
                }
                return m_PicnicBoxForm;
            }
        }
        public static CUI_PledgeBoxForm PledgeBoxForm
        {
            get
            {
                if(m_PledgeBoxForm == null && !WL.GameClosed)
                {
                    m_PledgeBoxForm = RegisterManagedUI<CUI_PledgeBoxForm>(true , false);
                }
                return m_PledgeBoxForm;
            }
        }
        public static CUI_OrgOccupiedBattleForm OrgOccupiedBattleForm
        {
            get
            {
                if (m_OrgOccupiedBattleForm == null && !WL.GameClosed)
                {
                    m_OrgOccupiedBattleForm = RegisterManagedUI<CUI_OrgOccupiedBattleForm>(true, false);
                }
                return m_OrgOccupiedBattleForm;
            }
        }
        public static CUI_ConundrumGameForm ConundrumGameForm
        {
            get
            {
                if (m_ConundrumGameForm == null && !WL.GameClosed )          //應該是猜拳
                {
                    m_ConundrumGameForm = RegisterManagedUI<CUI_ConundrumGameForm>(true, false);
                }
                return m_ConundrumGameForm;
            }
        }
        public static CUI_RepairVehicleForm RepairVehicleForm
        {
            get
            {
                if (m_RepairVehicleForm == null && !WL.GameClosed)
                {
                    m_RepairVehicleForm = RegisterManagedUI<CUI_RepairVehicleForm>(true, false);
                }
                return m_RepairVehicleForm;
            }
        }
        public static CUI_KeepPetForm KeepPetForm
        {
            get
            {
                if (m_KeepPetForm == null && !WL.GameClosed)
                {
                    m_KeepPetForm = RegisterManagedUI<CUI_KeepPetForm>(true, false);
                }
                return m_KeepPetForm;
            }
        }
        public static CUI_PetvaryForm PetvaryForm
        {
            get
            {
                if( m_PetvaryForm == null && !WL.GameClosed)
                {
                    m_PetvaryForm = RegisterManagedUI<CUI_PetvaryForm>(true, false);
                }
                return m_PetvaryForm;
            }
        }
        public static CUI_DuplicationForm DuplicationForm
        {
            get
            {
                if(m_DuplicationForm == null && !WL.GameClosed)
                {
                    m_DuplicationForm = RegisterManagedUI<CUI_DuplicationForm>(true,false);
                }
                return m_DuplicationForm;
            }
        }
        public static CUI_CooperateFightForm CooperateFightForm
        {
            get
            {
                if (m_CooperateFightForm == null && !WL.GameClosed)
                {
                    m_CooperateFightForm = RegisterManagedUI<CUI_CooperateFightForm>(true, false);
                }
                return m_CooperateFightForm;
            }
        }
        public static CUI_RouteHappyForm RouteHappyForm
        {
            get
            {
                if (m_RouteHappyForm == null && !WL.GameClosed )
                {
                    m_RouteHappyForm = RegisterManagedUI<CUI_RouteHappyForm>(true, false);
                }
                return m_RouteHappyForm;
            }
        }
        public static CUI_CatchDollsForm CatchDollsForm
        {
            get
            {
                if (m_CatchDollsForm == null && !WL.GameClosed )
                {
                    m_CatchDollsForm = RegisterManagedUI<CUI_CatchDollsForm>(true, false);
                }
                return m_CatchDollsForm;
            }
        }
        public static CUI_SlotmachForm1 SlotmachForm1
        {
            get
            {
                if (m_SlotmachForm1 == null && !WL.GameClosed )
                {
                    m_SlotmachForm1 = RegisterManagedUI<CUI_SlotmachForm1>(true,false);
                }
                return m_SlotmachForm1;
            }
        }
        public static CUI_SlotmachForm2 SlotmachForm2
        {
            get
            {
                if( m_SlotmachForm2 == null && !WL.GameClosed)
                {
                    m_SlotmachForm2 = RegisterManagedUI<CUI_SlotmachForm2>(true , false);
                }
                return m_SlotmachForm2;
            }
        }
        public static CUI_SlotmachForm3 SlotmachForm3
        {
            get
            {
                if (m_SlotmachForm3 == null && !WL.GameClosed)
                {
                    m_SlotmachForm3 = RegisterManagedUI<CUI_SlotmachForm3>(true, false);
                }
                return m_SlotmachForm3;
            }
        }
        public static CUI_PuzzleGameForm MarioThirdFrom
        {
            get
            {
                if (m_MarioThirdFrom == null && !WL.GameClosed )
                {
                    m_MarioThirdFrom = RegisterManagedUI<CUI_PuzzleGameForm>(true, false);
                }
                return m_MarioThirdFrom;
            }
        }
        public static CUI_DismantleForm DismantleForm
        {
            get
            {
                if (m_DismantleForm == null && !WL.GameClosed )
                {
                    m_DismantleForm = RegisterManagedUI<CUI_DismantleForm>(true, false);
                }
                return m_DismantleForm;
            }
        }

        public static CUI_GPSForm GPSForm
        {
            get
            {
                if (m_GPSForm == null && !WL.GameClosed )
                {
                    m_GPSForm = RegisterManagedUI<CUI_GPSForm>(true, false);
                }
                return m_GPSForm;
            }
        }

        public static CUI_EmotionActionForm EmotionActionForm
        {
            get
            {
                if (m_EmotionActionForm == null && !WL.GameClosed)
                {
                    m_EmotionActionForm = RegisterManagedUI<CUI_EmotionActionForm>(true, false);
                }
                return m_EmotionActionForm;
            }
        }
        public static CAdvertisementForm AdvertisementForm
        {
            get
            {
                if (m_AdvertisementForm == null && !WL.GameClosed)
                {
                    m_AdvertisementForm = RegisterManagedUI<CAdvertisementForm>(true, false);
                }
                return m_AdvertisementForm;
            }
        }
        public static Game.Show.UI.CUI_ChangeHouseForm UI_ChangeHouseForm
        {
            get
            {
                if (m_UI_ChangeHouseForm == null && !WL.GameClosed)
                {
                    m_UI_ChangeHouseForm = RegisterManagedUI<Game.Show.UI.CUI_ChangeHouseForm>(true, true);
                }
                return m_UI_ChangeHouseForm;
            }
        }
        public static CUI_MoneyBankForm MoneyBankForm
        {
            get
            {
                if (m_uiMoneyBankForm == null && !WL.GameClosed)
                {
                    m_uiMoneyBankForm = RegisterManagedUI<CUI_MoneyBankForm>(true, true);
                }
                return m_uiMoneyBankForm;
            }
        }
        public static CUI_Exchange UI_ExchangeForm
        {
            get
            {
                if (m_UI_ExchangeForm == null && !WL.GameClosed)
                {
                    m_UI_ExchangeForm = RegisterManagedUI<CUI_Exchange>();
                }
                return m_UI_ExchangeForm;
            }
        }
        public static CUI_ClickPlayer UI_ClickPlayerForm
        {
            get
            {
                if (m_UI_ClickPlayerForm == null && !WL.GameClosed)
                {
                    m_UI_ClickPlayerForm = RegisterManagedUI<CUI_ClickPlayer>(true, true);// 這個要移動時, 一定要隱藏
                }
                return m_UI_ClickPlayerForm;
            }
        }
        public static CUI_FriendForm UI_FriendForm
        {
            get
            {
                if (m_UI_FriendForm == null && !WL.GameClosed)
                {
                    m_UI_FriendForm = RegisterManagedUI<CUI_FriendForm>();                  // 朋友名單
                }
                return m_UI_FriendForm;
            }
        }
        public static CUI_PlayerList UI_PlayerListForm
        {
            get
            {
                if (m_UI_PlayerListForm == null && !WL.GameClosed)
                {
                    m_UI_PlayerListForm = RegisterManagedUI<CUI_PlayerList>();
                }
                return m_UI_PlayerListForm;
            }
        }
        public static CUI_GuildForm UI_GuildForm
        {
            get
            {
                if (m_UI_GuildForm == null && !WL.GameClosed)
                {
                    m_UI_GuildForm = RegisterManagedUI<CUI_GuildForm>();                    // 組織沒有加入組織的樣子
                }
                return m_UI_GuildForm;
            }
        }
        public static CUI_CreateGuildForm UI_CreateGuildForm
        {
            get
            {
                if (m_UI_CreateGuildForm == null && !WL.GameClosed)
                {
                    m_UI_CreateGuildForm = RegisterManagedUI<CUI_CreateGuildForm>();        // 創建組織
                }
                return m_UI_CreateGuildForm;
            }
        }
        public static CUI_RecommendGuildForm UI_RecommendGuildForm
        {
            get
            {
                if (m_UI_RecommendGuildForm == null && !WL.GameClosed)
                {
                    m_UI_RecommendGuildForm = RegisterManagedUI<CUI_RecommendGuildForm>();  // 推薦組織
                }
                return m_UI_RecommendGuildForm;
            }
        }

        public static CUI_ApronForm UI_ApronForm
        {
            get
            {
                if (m_UI_ApronForm == null && !WL.GameClosed)
                {
                    m_UI_ApronForm = RegisterManagedUI<CUI_ApronForm>();
                }
                return m_UI_ApronForm;
            }
        }
        public static Game.Show.UI.CUI_StorageForm UI_StorageForm
        {
            get
            {
                if (m_UI_StorageForm == null && !WL.GameClosed)
                {
                    m_UI_StorageForm = RegisterManagedUI<Game.Show.UI.CUI_StorageForm>();
                }
                return m_UI_StorageForm;
            }
        }
        public static CUI_Storage5in1Form.CUI_StorageGrid50Form UI_StorageGrid50Form
        {
            get
            {
                if (m_UI_StorageGrid50Form == null && !WL.GameClosed)
                {
                    m_UI_StorageGrid50Form = RegisterManagedUI2<CUI_Storage5in1Form.CUI_StorageGrid50Form>(true, true);    // 個人倉格
                }
                return m_UI_StorageGrid50Form;
            }
        }
        public static CUI_Storage5in1Form.CUI_StorageGrid10Form UI_StorageGrid10Form
        {
            get
            {
                if (m_UI_StorageGrid10Form == null && !WL.GameClosed)
                {
                    m_UI_StorageGrid10Form = RegisterManagedUI2<CUI_Storage5in1Form.CUI_StorageGrid10Form>(true, true);    // 組織倉格
                }
                return m_UI_StorageGrid10Form;
            }
        }
        public static CUI_Storage5in1Form.CUI_StorageGrid5Form UI_StorageGrid5Form
        {
            get
            {
                if (m_UI_StorageGrid5Form == null && !WL.GameClosed)
                {
                    m_UI_StorageGrid5Form = RegisterManagedUI2<CUI_Storage5in1Form.CUI_StorageGrid5Form>(true, true);    // 通緝屍體格
                }
                return m_UI_StorageGrid5Form;
            }
        }
        public static CUI_Storage5in1Form.CUI_StorageGrid4Form UI_CarcaseGrid4Form
        {
            get
            {
                if (m_UI_CarcaseGrid4Form == null && !WL.GameClosed)
                {
                    m_UI_CarcaseGrid4Form = RegisterManagedUI2<CUI_Storage5in1Form.CUI_StorageGrid4Form>(true, true);    // 標本格
                }
                return m_UI_CarcaseGrid4Form;
            }
        }
        public static CUI_NewChatMsgForm UI_NewChatMsgForm
        {
            get
            {
                if (m_UI_NewChatMsgForm == null && !WL.GameClosed)
                {
                    m_UI_NewChatMsgForm = RegisterManagedUI<CUI_NewChatMsgForm>(false);
                }
                return m_UI_NewChatMsgForm;
            }
        }
        /// <summary>
        /// 加入聊天訊息
        /// </summary>
        public static void ChatMsgFormAdd(int PlayerID, string Str, byte chanelNO)
        {
            //chanelNO = 0 那就是遊戲內碼系統訊息
            if (chanelNO == 0)
            {
                if (CUI_ChatMsgForm.instance == null)
                {
                    UIHandle.AC_shortMsgForm.showMsg(Str, 1);
                }
                else
                {
                    if (!CUI_ChatMsgForm.instance.gameObject.activeSelf)
                    {
                        UIHandle.AC_shortMsgForm.showMsg(Str, 1);
                    }
                }
            }

            string str = GBig5Fun.Instance.TryToTraditional(ref Str);
            WL.GameManager.ChatListBuff.Add(Game.Connect.CBaseConnect.ByteToChar(chanelNO) + Game.Connect.CBaseConnect.IntToChar(PlayerID) + GTransWordsFunc.ToLocalStr(str));
        }
        public static CUI_TransportationForm UI_TransportationForm
        {
            get
            {
                if (m_UI_TransportationForm == null && !WL.GameClosed)
                {
                    m_UI_TransportationForm = RegisterManagedUI<CUI_TransportationForm>(true, true);
                }
                return m_UI_TransportationForm;
            }
        }
        public static CUI_MissionGuideForm MissionGuideForm
        {
            get
            {
                if (m_cUI_MissionGuideForm == null && !WL.GameClosed)
                {
                    m_cUI_MissionGuideForm = RegisterManagedUI<CUI_MissionGuideForm>(true, true);
                }
                return m_cUI_MissionGuideForm;
            }
        }
        public static CUI_DrawbadgeForm UI_DrawbadgeForm
        {
            get
            {
                if (m_UI_DrawbadgeForm == null && !WL.GameClosed)
                {
                    m_UI_DrawbadgeForm = RegisterManagedUI<CUI_DrawbadgeForm>(true, true);
                }
                return m_UI_DrawbadgeForm;
            }
        }
        public static CUI_TradePetForm UI_TradePetForm
        {
            get
            {
                if (m_UI_TradePetForm == null)
                {
                    m_UI_TradePetForm = RegisterManagedUI<CUI_TradePetForm>(true, true);
                }
                return m_UI_TradePetForm;
            }
        }

        public static Game.Show.UI.CUI_TradeItemForm UI_TradeItemForm
        {
            get
            {
                if (m_UI_TradeItemForm == null && !WL.GameClosed)
                {
                    m_UI_TradeItemForm = RegisterManagedUI<Game.Show.UI.CUI_TradeItemForm>(true, true);
                }
                return m_UI_TradeItemForm;
            }
        }

        public static CUI_TradeItemOwnGridForm UI_TradeItemOwnGridForm
        {
            get
            {
                if (m_UI_TradeItemOwnGridForm == null && !WL.GameClosed)
                {
                    m_UI_TradeItemOwnGridForm = RegisterManagedUI<CUI_TradeItemOwnGridForm>(true, true);
                }
                return m_UI_TradeItemOwnGridForm;
            }
        }
        public static CUI_TradeItemOtherGridForm UI_TradeItemOtherGridForm 
        {
            get
            {
                if (m_UI_TradeItemOtherGridForm == null && !WL.GameClosed)
                {
                    m_UI_TradeItemOtherGridForm = RegisterManagedUI<CUI_TradeItemOtherGridForm>(true , true );
                }
                return m_UI_TradeItemOtherGridForm;
            }
        }
        public static CUI_TradeUtensilForm UI_TradeUtensilForm
        {
            get
            {
                if (m_UI_TradeUtensilForm == null)
                {
                    m_UI_TradeUtensilForm = RegisterManagedUI<CUI_TradeUtensilForm>(true, true);
                }
                return m_UI_TradeUtensilForm;
            }
        }
        public static CUI_PkForm UI_PkForm
        {
            get
            {
                if(m_UI_PkForm == null && !WL.GameClosed )
                {
                    m_UI_PkForm = RegisterManagedUI<CUI_PkForm>(true, true);
                }
                return m_UI_PkForm;
            }
        }
        public static CFightBottomUI UI_FightBottom
        {
            get
            {
                if(m_UI_FightBottom == null && !WL.GameClosed )
                {
                    m_UI_FightBottom = RegisterOtherWiseMono<CFightBottomUI>(null);
                }
                return m_UI_FightBottom;
            }
        }
        public static CUI_LinkToExchange LinkToExchange
        {
            get
            {
                if (m_UI_LinkToExchange == null && !WL.GameClosed)
                {
                    m_UI_LinkToExchange = RegisterManagedUI<CUI_LinkToExchange>(true, true);
                }
                return m_UI_LinkToExchange;
            }
        }
        public static CUI_CareerForm CareerForm
        {
            get
            {
                if (m_UI_CareerForm == null && !WL.GameClosed)
                {
                    m_UI_CareerForm = RegisterManagedUI<CUI_CareerForm>(true,true);
                }
                return m_UI_CareerForm;
            }
        }
        public static CUI_EquipStrong UI_EquipStrong
        {
            get
            {
                if(m_UI_EquipStrong == null && !WL.GameClosed )
                {
                    m_UI_EquipStrong = RegisterManagedUI<CUI_EquipStrong>(true,true);
                }
                return m_UI_EquipStrong;
            }
        }
        public static CUI_GuildRank UI_GuildRank
        {
            get
            {
                if (m_UI_GuildRank == null && !WL.GameClosed)
                {
                    m_UI_GuildRank = RegisterManagedUI<CUI_GuildRank>(true, true);
                }
                return m_UI_GuildRank;
            }
        }
        public static CUI_GuildChest UI_GuildChest
        {
            get
            {
                if (m_UI_GuildChest == null && !WL.GameClosed)
                {
                    m_UI_GuildChest = RegisterManagedUI<CUI_GuildChest>(true, true);
                }
                return m_UI_GuildChest;
            }
        }
        public static CUI_PlayerChangeColor UI_PlayerChangeColor
        {
            get
            {
                if (m_UI_PlayerChangeColor == null && !WL.GameClosed)
                {
                    m_UI_PlayerChangeColor = RegisterManagedUI<CUI_PlayerChangeColor>(true, true);
                }
                return m_UI_PlayerChangeColor;
            }
        }
        public static CUI_StarSystem UI_StarSystem
        {
            get
            {
                if (m_UI_StarSystem == null && !WL.GameClosed)
                {
                    m_UI_StarSystem = RegisterManagedUI<CUI_StarSystem>(true, false);
                }
                return m_UI_StarSystem;
            }
        }
        public static CStarToSkyManager StarToSkyManager
        {
            get
            {
                if (m_StarToSkyManager == null && !WL.GameClosed)
                {
                    m_StarToSkyManager = RegisterManagedUI<CStarToSkyManager>(true, false);
                }
                return m_StarToSkyManager;
            }
        }
        public static CUI_TrafficOrgForm UI_TrafficOrgForm
        {
            get
            {
                if (m_UI_TrafficOrgForm == null && !WL.GameClosed)
                {
                    m_UI_TrafficOrgForm = RegisterManagedUI<CUI_TrafficOrgForm>(true, true);
                }
                return m_UI_TrafficOrgForm;
            }
        }
        public static CUI_BlessBallon UI_BlessBallon
        {
            get
            {
                if (m_UI_BlessBallon == null && !WL.GameClosed)
                {
                    m_UI_BlessBallon = RegisterManagedUI<CUI_BlessBallon>(true, true);
                }
                return m_UI_BlessBallon;
            }
        }
        public static CUI_WeddingForm UI_WeddingForm
        {
            get
            {
                if (m_UI_WeddingForm == null && !WL.GameClosed)
                {
                    m_UI_WeddingForm = RegisterManagedUI<CUI_WeddingForm>(true, true);
                }
                return m_UI_WeddingForm;
            }
        }
        public static CUI_MarryCardForm UI_MarryCardForm
        {
            get
            {
                if (m_UI_MarryCardForm == null && !WL.GameClosed)
                {
                    m_UI_MarryCardForm = RegisterManagedUI<CUI_MarryCardForm>(true, true);
                }
                return m_UI_MarryCardForm;
            }
        }

        public static CUI_PokeGame UI_PokeGame
        {
            get
            {
                if (m_UI_PokeGameForm == null && !WL.GameClosed)
                {
                    m_UI_PokeGameForm = RegisterManagedUI<CUI_PokeGame>(true, true);
                }
                return m_UI_PokeGameForm;
            }
        }
        public static void AddOneAppearForm(GameObject tobj)                       // 打開介面時, 加入一個正在打開介面的清單
        {
            if (tobj == null) return;
            int ii = 0;
            while( ii < FCurrentAppearFormList.Count)
            {
                if (FCurrentAppearFormList[ii] == null) FCurrentAppearFormList.RemoveAt(ii);
                else ++ii;
            }
            
            if (FCurrentAppearFormList.IndexOf(tobj) == -1)
            {
                FCurrentAppearFormList.Insert(0, tobj);
                AddPanelFromObj(tobj);
            }
            else
            {
                FCurrentAppearFormList.Remove(tobj);
                FCurrentAppearFormList.Insert(0, tobj);
            }
            SetFormOnTop(tobj);
        }
        public static void DelOneDisappearForm(GameObject tobj)                    //刪除在正在打開介面的清單
        {
            if (tobj == null) return;
            if (FCurrentAppearFormList.Remove(tobj))
            {
                SetPanelDepth(tobj,0);   //關掉時令panel的深度恢復原本狀態
                DelPanelFromObj(tobj);
            }
            if (tobj == FCurrentOnTopForm)
                FCurrentOnTopForm = null;
        }
        private static void AddPanelFromObj(GameObject tobj)                          // 把子類別加入panel紀錄型變數
        {
            if (tobj == null) return;
            Dictionary<GameObject, int> tDict;
            UIPanel[] tpanels = tobj.GetComponentsInChildren<UIPanel>(true);
            if (tpanels.Length > 0)
            {
                if (!FForm_PanelDepth.TryGetValue(tobj, out tDict))
                {
                    tDict = new Dictionary<GameObject, int>();
                    FForm_PanelDepth.Add(tobj, tDict);
                }
                for (int ii = 0; ii < tpanels.Length; ii++)
                {
                    if (!tDict.ContainsKey(tpanels[ii].gameObject))
                    {
                        tDict.Add(tpanels[ii].gameObject, tpanels[ii].depth);
                    }
                }
            }
        }
        private static void DelPanelFromObj(GameObject tobj)                        // 從panel紀錄型裡面刪除參考
        {
            if (tobj == null)
                return;
            FForm_PanelDepth.Remove(tobj);
        }
        public static void SetFormOnTop(string strFormName)                          // 把最上層表單位置交換到表單最前面
        {
            GameObject tFindObj = null;
            if (string.IsNullOrEmpty(strFormName))
                return;
            if (FCurrentAppearFormList == null)
                return;
            if (FCurrentOnTopForm != null)
                if (String.Equals(FCurrentOnTopForm.name, strFormName))
                    return;

            for (int ii = 0; ii < FCurrentAppearFormList.Count; ii++)
            {
                if (FCurrentAppearFormList[ii] != null)
                    if (String.Equals(FCurrentAppearFormList[ii].name, strFormName))
                    {
                        tFindObj = FCurrentAppearFormList[ii];
                        FCurrentAppearFormList.RemoveAt(ii);
                        FCurrentAppearFormList.Insert(0, tFindObj);
                        SetFormOnTop(tFindObj);
                        break;
                    }
            }
        }
        public static void SetFormOnTop(GameObject tobj)                              // 把最上層表單位置交換到表單最前面,參考位置方法修改,取消使用tobj尋找表單
        {
            if (tobj == null)
                return;
            if (FCurrentOnTopForm == tobj)
                return;
            if (FCurrentAppearFormList == null)
                return;
            if (FCurrentAppearFormList.Count == 0)
                return;

            //表單深度方法調整：由底層開始往上疊，每個介面再根據子panel的深度進行疊起
            int count = 0;                    //設定為第0層
            int jj = 0;                       //每一個表單往上疊時面板多一層
            int listCuurent = FCurrentAppearFormList.Count-1;              //當前最底層的表單
            for (int ii = listCuurent; ii >= 0; ii--)
            {
                SetPanelDepth(FCurrentAppearFormList[ii], count);   

                count = 100+(100*jj);  //每層100疊上去

                jj++;

            }
            FCurrentOnTopForm = tobj;
        }
        private static void SetPanelDepth(GameObject tobj, int iDepthCount)          // 表單深度值一正排列
        {
            if (tobj == null)
                return;

            int copyDepth;
            Dictionary<GameObject, int> tDict;
            FForm_PanelDepth.TryGetValue(tobj, out tDict);

            UIPanel[] tpanels = tobj.GetComponentsInChildren<UIPanel>(true);
            for (int ii = 0; ii < tpanels.Length; ii++)
            {
                if (tDict != null)
                {
                    if (!tDict.ContainsKey(tpanels[ii].gameObject))
                    {
                        continue;
                    }
                    tDict.TryGetValue(tpanels[ii].gameObject, out copyDepth);
                }
                else
                {
                    copyDepth = 0;
                }
                tpanels[ii].depth = iDepthCount + copyDepth; 
            }
        }

        public static int GetCurrentAppearForm()
        {
            int iFormCount = 0;
            if (FCurrentAppearFormList != null)
                iFormCount = FCurrentAppearFormList.Count;
            return iFormCount;
        }
        public static void DoUpdateThingsItemImage()
        {
            if (WL.GameClosed)
                return;
            if (UI_ItemForm) UI_ItemForm.OnShowStateChange();
            if (UI_ComPoundForm) UI_ComPoundForm.OnShowStateChange();
            if (UI_BankForm) UI_BankForm.UpdateItemImage();
            if (UI_HotKeyForm) UI_HotKeyForm.OnShowStateChange();
            if (UI_StorageForm) UI_StorageForm.UpdateItemImage();
            if (UI_ShopForm) UI_ShopForm.SetItemFormContents();
            if (TransportGridForm) TransportGridForm.UpdateItemImage();
        }
        public static void DoUpdateBankThingsItemImage()
        {
            if (WL.GameClosed)
                return;
            if (UI_ItemForm) UI_ItemForm.OnShowStateChange();
            if (UI_ComPoundForm) UI_ComPoundForm.OnShowStateChange();
            if (UI_BankForm) UI_BankForm.UpdateItemImage();
        }

    }
}
