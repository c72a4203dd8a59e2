/*
 * Holds the static state of the current scene: map NPCs in a list indexed by NPC number, saved
 * minimap icons, the current map, a ground number, and the other players in the same scene keyed
 * by ID. DoAfterLoadEvent rebuilds the NPC list from the event manager, with slot 0 reserved for
 * the player. The Rev handlers then read their fields from the packet string, advancing iPos. Each
 * one checks the NPC index with DoCheckNpcIdx before changing that NPC, so packets arriving before
 * the list is built are ignored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game.Type.Role;
using UnityEngine;
using Game.Utility;
using DataMgrs = Game.Data.DataMgrs;
using Game.Connect;
using Game.Type;


namespace Game.Logic
{
    public static class NowScene
    {
        #region 類別中全域變數集合

        // 當前地圖目前場景NPC(0這個位置是玩家自已，所以是101個)
        private static List<TMapNpc> FMapNpcList = new List<TMapNpc>(101);

        // 當前地圖小地圖符號資訊
        public static Dictionary<int, byte> MiniMapInfoSave = new Dictionary<int, byte>();

        private static CMap m_cCurrMap = null;

        private static int m_wGroundNo = 0;

        #endregion

        /// <summary>
        /// Gives null for an empty list or an out-of-range index instead of throwing. Index 0 is
        /// the placeholder slot, not a scene NPC.
        /// </summary>
        public static TMapNpc MapNpc(int iIndex)
        {
            if (FMapNpcList == null || FMapNpcList.Count <= 0)
            {
                return null;
            }

            if (iIndex < 0 || iIndex >= FMapNpcList.Count)
            {
                return null;
            }
            return FMapNpcList[iIndex];
        }


        #region 屬性

        public static CMap CurrMap
        {
            get
            {
                return m_cCurrMap;
            }
        }

        public static void SetCurrMap(CMap c)
        {
            m_cCurrMap = c;
        }

        public static int GroundNo
        {
            get
            {
                return m_wGroundNo;
            }
            set
            {
                m_wGroundNo = value;
            }
        }

        // 列出在同個場景的其他玩家(還未實際轉大場景或已離開大場景，通常是45個欄位、60MASK)
        static Dictionary<int, CBasePlayer> FSceneOthers = new Dictionary<int, CBasePlayer>();

        /// <summary>
        /// Each call builds a new list from the dictionary, so callers may change it without
        /// affecting the stored players.
        /// </summary>
        public static List<CBasePlayer> CurrSceneOtherPlayers { get { return new List<CBasePlayer>(FSceneOthers.Values); } }
        #endregion


        /// <summary>
        ///  把NPC先清掉
        /// </summary>
        public static void DoBeforeLoadEvent()
        {
            // Every NPC object is destroyed before the list is cleared, so nothing from the
            // previous scene stays alive.
            if (FMapNpcList != null && FMapNpcList.Count > 0)
            {
                for (int i = FMapNpcList.Count - 1; i >= 0; --i)
                {
                    if (FMapNpcList[i] != null)
                    {
                        g_Func.DestroyAndGC(FMapNpcList[i]);
                        FMapNpcList[i] = null;
                    }
                }
                FMapNpcList.Clear();
            }
        }

        /// <summary>
        /// 場景相關處理
        /// </summary>
        public static void DoAfterLoadEvent()
        {
            // Clearing first leaves the list empty, so the slot-0 placeholder is added anew. If
            // the game manager is missing, the list stays empty and every NPC lookup fails.
            DoBeforeLoadEvent();

            if (WL.GameManager == null || WL.GameManager.EventManage == null)
            {
                return;
            }

            // 讀取地圖NPC資訊
            //index 0是玩家，所以這邊開始跑的是 index 1 的NPC 資訊，NPC很重要，所以分開來寫
            if (FMapNpcList.Count <= 0)
            {
                // This placeholder takes index 0, so that the NPC numbered i lands at list index
                // i.
                FMapNpcList.Add(ScriptableObject.CreateInstance<TMapNpc>());
            }

            // NPCs are added in number order from 1 to NPCCount, so FMapNpcList[i] refers to the
            // object just added. Each one is set up from the matching NPCArray entry and the
            // current map.
            for (int i = 1; i <= WL.GameManager.EventManage.NPCCount; ++i)
            {
                FMapNpcList.Add(ScriptableObject.CreateInstance<TMapNpc>());
                FMapNpcList[i].LoadFromSceneEve(i, WL.GameManager.EventManage.NPCArray[i], CurrMap);
            }
        }


        public static void RefreshInScreenNpc(Rect rcCheck, bool bLoad = true)
        {
            // Starts at 1 to skip the player slot.
            for (int i = 1; i < FMapNpcList.Count; ++i)
            {
                if (FMapNpcList[i] != null && FMapNpcList[i].CurrentShowObj != null)
                {
                    FMapNpcList[i].CurrentShowObj.DoCheckShow(rcCheck, bLoad);
                }
            }
        }

        public static void RefreshInScreenPlayer(Rect rcCheck, bool bLoad = true)
        {
            // Only the main player's GoFightNpc is updated here.
            Cplayer v_Mainplayer = WL.GameManager.HumManage.GetInGamePlayer();
            if (v_Mainplayer != null && v_Mainplayer.GoFightNpc != null)
            {
                v_Mainplayer.GoFightNpc.DoUpdate_MainPlayer();
            }
        }

        private static bool DoCheckNpcIdx(int iNpcIdx)
        {
            // A valid index must fall within the list and point to a non-null NPC. Every Rev
            // handler uses this check before touching FMapNpcList.
            if (FMapNpcList == null || FMapNpcList.Count <= 0 || iNpcIdx < 0 || iNpcIdx >= FMapNpcList.Count)
            {
                return false;
            }

            return FMapNpcList[iNpcIdx] != null;
        }


        #region 接收封包處理

        /// <summary>
        /// 收到OpenMapNPC封包，開始處理
        /// </summary>
        /// <param name="strPacket">封包資料</param>
        /// <param name="iPos">封包解析位置</param>
        public static void RevInitMNpcStatus(string strPacket, ref int iPos)
        {
            // Records are counted as 14 units each after one leading unit. This matches the field
            // widths read per record (2+1+1+2+2+1+4+1). For example, a packet length of 29 gives
            // (29-1)/14 = 2 records.
            int iMax = (strPacket.Length - 1) / 14;

            for (int i = 0; i <= iMax - 1; i++)
            {
                ushort wIndex = (ushort)(CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eWord, ref iPos)); //  NPC編號  Word
                byte byStep = (byte)(CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos)); // 踏的步(房屋) Byte (低6為小步驟0~63) + (高2位為Layer 0~3)
                CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos); // 方向(房屋) Byte (0 左上 1 右上 2 左下 3 右下)
                ushort wMapX = (ushort)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eWord, ref iPos); // 座標X  Word
                ushort wMapY = (ushort)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eWord, ref iPos); // 座標Y  Word
                byte bySwitchOffOn = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos); // 開關狀態(EventStatus) = E_ShowState Byte
                uint dwVisibleTime = (uint)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eDWord, ref iPos); // 消失時間  byte (0永遠存在，其他:x秒後消失)
                byte byNPCPose = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos); // 動作

                // 2013/1/7 檢查index是否合法
                if (DoCheckNpcIdx(wIndex) == false)
                {
                    return;
                }

                // The minimap gets the NPC's shown object before its state is changed.
                if (UIHandle.UI_MiniMapForm != null)
                {
                    UIHandle.UI_MiniMapForm.DownloadMNpcObj(FMapNpcList[wIndex].CurrentShowObj);
                }

                // Step-driven NPCs take the step plus one and a pose only when it is non-zero.
                // NPCs with a positive trace width and height get a random facing instead, and the
                // received pose is ignored for them.
                bool bIsForce = DataMgrs.NpcData.IsForceStep(FMapNpcList[wIndex].ID);
                if (bIsForce)
                {
                    if (byNPCPose != 0)
                    {
                        FMapNpcList[wIndex].SetActPose(byNPCPose, 255, 255);
                    }

                    FMapNpcList[wIndex].SetForceStep((byte)(byStep + 1));
                }
                else
                if (FMapNpcList[wIndex].TraceRadiusW > 0 && FMapNpcList[wIndex].TraceRadiusH > 0)
                {
                    // Picks direction 3 or 5 with equal chance.
                    if (UnityEngine.Random.Range(0, 2) == 0)
                    {
                        FMapNpcList[wIndex].SetShowDirection(3);
                    }
                    else
                    {
                        FMapNpcList[wIndex].SetShowDirection(5);
                    }
                }
                else if (byNPCPose > 0)
                {
                    FMapNpcList[wIndex].SetActPose(byNPCPose, 255, 255);
                }

                FMapNpcList[wIndex].SetMapXY(wMapX, wMapY);
                FMapNpcList[wIndex].ShowStatus = (E_ShowState)bySwitchOffOn;

                // This time arrives in seconds and is multiplied by 1000, as in packets AC113 and
                // AC114.
                if (dwVisibleTime != 0)
                {
                    FMapNpcList[wIndex].OnHide(dwVisibleTime * 1000);
                }
            }
        }

        /// <summary>
        /// 控制NPC顯示或隱藏 AC105
        /// </summary>
        public static void RevMapNpcShow(string strPacket, ref int iPos)
        {
            ushort wIndex = (ushort)(CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eWord, ref iPos)); // NPC編號   Word
            byte bShowStatus = (byte)(CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos)); // 是否顯示  Byte

            // 2013/1/7 檢查index是否合法
            if (DoCheckNpcIdx(wIndex) == false)
            {
                return;
            }

            // The byte is cast directly to E_ShowState.
            FMapNpcList[wIndex].ShowStatus = (E_ShowState)bShowStatus;
        }

        /// <summary>
        /// NPC走到動畫的偏移座標  AC107
        /// </summary>
        public static void RevMapNpcMove(string strPacket, ref int iPos)
        {
            ushort wIndex = (ushort)(CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eWord, ref iPos)); // NPC編號   Word
            ushort wX = (ushort)(CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eWord, ref iPos)); // X   Word
            ushort wY = (ushort)(CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eWord, ref iPos)); // Y   Word
            byte byDir = (byte)(CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos)); // 方向     Byte

            // 2013/1/7 檢查index是否合法
            if (DoCheckNpcIdx(wIndex) == false)
            {
                return;
            }

            FMapNpcList[wIndex].Movement(wX, wY, byDir);
        }

        /// <summary>
        /// NPC 改變動作  AC108
        /// </summary>
        public static void RevMapNpcPose(string strPacket, ref int iPos)
        {
            ushort wIndex = (ushort)(CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eWord, ref iPos)); // NPC編號   Word
            byte byDir = (byte)(CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos)); // 方向     Byte

            // 2013/1/7 檢查index是否合法
            if (DoCheckNpcIdx(wIndex) == false)
            {
                return;
            }

            FMapNpcList[wIndex].SetActPose(byDir, 255, 255);
        }

        /// <summary>
        /// NPC 改變動作、動作步驟 AC109
        /// </summary>
        public static void RevMapNpcPoseStep(string strPacket, ref int iPos)
        {
            ushort wIndex = (ushort)(CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eWord, ref iPos)); // NPC編號   Word
            byte byDir = (byte)(CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos)); // 方向     Byte
            byte byStep = (byte)(CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos)); // 走到第N步     Byte

            // 2013/1/7 檢查index是否合法
            if (DoCheckNpcIdx(wIndex) == false)
            {
                return;
            }

            // 255 passes through unchanged, while any other step is shifted up by one.
            if (byStep != 255)
            {
                byStep++; //   ' +1是因為多一個停止動作
            }

            FMapNpcList[wIndex].SetActPose(byDir, byStep, 255);
        }

        /// <summary>
        /// 改變情緒圖示 AC110
        /// </summary>
        public static void RevMapNpcEmotion(string strPacket, ref int iPos)
        {
            ushort wIndex = (ushort)(CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eWord, ref iPos)); // NPC編號   Word

            // 2013/1/7 檢查index是否合法
            if (DoCheckNpcIdx(wIndex) == false)
            {
                return;
            }

            // The emotion byte is read only after the index check passes. It is offset by 100, so
            // a byte of 3 gives emotion 103.
            int iEmotion = 100 + (byte)(CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos)); // 情緒編號  Byte

            FMapNpcList[wIndex].SetEmotion(iEmotion);
        }

        /// <summary>
        /// NPC住移動這坐標 AC111
        /// </summary>
        public static void RevMapNpcTransPos(string strPacket, ref int iPos)
        {
            ushort wIndex = (ushort)(CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eWord, ref iPos)); // NPC編號   Word
            ushort wNewX = (ushort)(CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eWord, ref iPos)); // 坐標X     Word
            ushort wNewY = (ushort)(CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eWord, ref iPos)); // 坐標Y     Word

            // 2013/1/7 檢查index是否合法
            if (DoCheckNpcIdx(wIndex) == false)
            {
                return;
            }

            FMapNpcList[wIndex].SetPosition(wNewX, wNewY);
        }

        /// <summary>
        /// 房屋類自己走路到第幾步 AC112
        /// </summary>
        public static void RevMapNpcChangeStep(string strPacket, ref int iPos)
        {
            ushort wIndex = (ushort)(CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eWord, ref iPos)); // NPC編號   Word
            byte byStep = (byte)(CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos)); // 走到第幾步   Byte

            // 2013/1/7 檢查index是否合法
            if (DoCheckNpcIdx(wIndex) == false)
            {
                return;
            }

            // The previous step is kept so the door sound can tell the moment it first opens.
            byte byOriStep = FMapNpcList[wIndex].GetForceStep();
            FMapNpcList[wIndex].SetForceStep((byte)(byStep + 1));

            // 房屋門打開音效 .start
            ushort wSoundID = DataMgrs.NpcData.GetStepSound(FMapNpcList[wIndex].ID);
            if (WL.InGamePlayer != null && WL.InGamePlayer.IsShowHum && wSoundID > 0)
            {
                // The sound plays only on the change from stored step 1 to step 2, meaning a
                // received step of 0. The ID is padded to four digits, so 37 becomes "wav0037".
                // IDs of four or more digits are used as they are.
                if (byOriStep == 1 && (byStep + 1) == 2)
                {
                    string sSoundStr = wSoundID.ToString();
                    for (int i = 1; i <= (4 - sSoundStr.Length); i++)
                    {
                        sSoundStr = "0" + sSoundStr;
                    }

                    WL.PlaySEB("wav" + sSoundStr);
                }
            }

            // 房屋門打開音效 .end

            if (FMapNpcList[wIndex].CurrentShowObj != null && FMapNpcList[wIndex].CurrentShowObj.gameObject && FMapNpcList[wIndex].CurrentShowObj.gameObject.activeSelf
                && FMapNpcList[wIndex].CurrentShowObj.FEveTrigger != null)
            {
                // The trigger collider is recentred only when the shown object exists, is active
                // and has a trigger.
                FMapNpcList[wIndex].CurrentShowObj.FEveTrigger.DoCalcColliderCenter(true);
            }
        }

        /// <summary>
        /// Npc隱藏時間  AC113
        /// </summary>
        public static void RevMapNpcHideTime(string strPacket, ref int iPos)
        {
            ushort wIndex = (ushort)(CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eWord, ref iPos)); // NPC編號		Word
            ushort wHideTime = (ushort)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eWord, ref iPos); // 隱藏時間	    Word

            // 2013/1/7 檢查index是否合法
            if (DoCheckNpcIdx(wIndex) == false)
            {
                return;
            }

            // Seconds are converted to milliseconds, so 5 becomes 5000.
            FMapNpcList[wIndex].OnHide((uint)wHideTime * 1000);
        }

        /// <summary>
        /// Npc出現時間  AC114
        /// </summary>
        public static void RevMapNpcVisibleTime(string strPacket, ref int iPos)
        {
            ushort wIndex = (ushort)(CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eWord, ref iPos)); // NPC編號		Word
            ushort wVisibleTime = (ushort)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eWord, ref iPos); // 出現時間	    Word

            // 2013/1/7 檢查index是否合法
            if (DoCheckNpcIdx(wIndex) == false)
            {
                return;
            }

            FMapNpcList[wIndex].OnVisible((uint)wVisibleTime * 1000);
        }

        /// <summary>
        /// 改變小地圖圖示 AC115
        /// </summary>
        public static void RevChangeSignIcon(string strPacket, ref int iPos)
        {
            byte dwMapId_h = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos); // 大V   Byte
            ushort wMapId_l = (ushort)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eWord, ref iPos); // 小V   Word
            byte byIconId = (byte)CBaseConnect.PacketReadOne(strPacket, E_PacketReadType.eByte, ref iPos); // 小地圖圖示   Byte

            // The high byte is shifted into bits 16 and up and then added to the low word. For
            // example, 2 and 5 give 131077.
            int iMapid = (int)((dwMapId_h << 16)) + wMapId_l;

            if (MiniMapInfoSave.ContainsKey(iMapid))
            {
                MiniMapInfoSave[iMapid] = byIconId;
            }
            else
            {
                MiniMapInfoSave.Add(iMapid, byIconId);
            }

            // The flag is set only while the minimap form exists; the saved icons stay for later.
            if (UIHandle.UI_MiniMapForm != null)
            {
                UIHandle.UI_MiniMapForm.UpdateIconSign = true;
            }
        }

        #endregion

        #region 類別方法與封包屬性

        public static void AddScenePlayer(CBasePlayer cPlr)
        {
            // IDs of 0 or less are ignored, and a repeated ID keeps the player stored first.
            if (cPlr.ID <= 0)
            {
                return;
            }
            if (FSceneOthers.ContainsKey(cPlr.ID))
            {
                return;
            }

            FSceneOthers.Add(cPlr.ID, cPlr);
        }

        public static void RemoveScenePlayer(CBasePlayer cPlr)
        {
            if (!FSceneOthers.ContainsKey(cPlr.ID))
            {
                return;
            }

            // Removal is by ID, so any object with the same ID removes the stored player.
            FSceneOthers.Remove(cPlr.ID);
        }

        public static bool IsOtherSamePlayerScene(int iPlayerID)
        {
            // Reports only whether the ID was added through AddScenePlayer and not removed since.
            return FSceneOthers.ContainsKey(iPlayerID);
        }
        #endregion
    }
}
