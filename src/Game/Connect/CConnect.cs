/*
 * Runs the game client's TCP link to the game server. Outgoing calls build a main type, an
 * optional sub-type and data, then prefix a 2-byte little-endian length and write the packet at
 * once. DoUpdate, called each frame, moves any bytes that have arrived into m_tRecvBuf.
 * DispatchReceived then cuts complete packets from the front of that buffer, and RevPacket routes
 * each one by main type and sub-type, falling back to main type alone. Handlers are registered
 * once in Awake through the partial region registrars, and most of them forward to WL managers. A
 * failed read or write, or a server close, tears down the link and offers a return to login.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Text;
using UnityEngine;

namespace Game.Connect
{
    /// <summary>
    /// 與遊戲伺服器 (GS) 的 TCP 連線.
    /// 位址與埠由登入介面自伺服器清單 (CServerIPData, 來源為 CGame.defaultServerIpFile) 取得後呼叫 DoConnect.
    ///
    /// 封包在連線上的格式 (每個字元即一個位元組 0 ~ 255, 與 CBaseConnect 的編碼一致):
    ///   [長度 2 bytes, little-endian (CBaseConnect.WordToChar)] [主類型 1 byte] [子類型 1 byte, 可無] [資料 ...]
    /// 長度為主類型起算的位元組數. 資料自 CBaseConnect.C_DefaultPacketInfoStart 開始.
    /// 收到的封包去掉主類型後 (子類型在位置 0) 交給該主類型登記的處理者.
    /// </summary>
    public partial class CConnect : MonoBehaviour
    {
        /// <summary>封包長度欄位的位元組數</summary>
        public const int C_PacketLenSize = 2;
        /// <summary>連線逾時 (毫秒)</summary>
        public const int C_ConnectTimeoutMs = 5000;
        /// <summary>結婚訊息的主類型 (CWeddingManager, CUI_WeddingForm 送出的也是 45)</summary>
        public const byte C_Type_Marry = 45;
        /// <summary>登入與選角色的主類型 (CUI_Login 送出的也是 63)</summary>
        public const byte C_Type_Login = 63;
        /// <summary>申請帳號的主類型與子類型 (CUI_Login 送出 35/5)</summary>
        public const byte C_Type_RequestAccPass = 35;
        public const byte C_Kind_RequestAccPass = 5;
        /// <summary>黑板的主類型 (CUI_BlackBoard 送出的也是 72)</summary>
        public const byte C_Type_BlackBoard = 72;
        /// <summary>失物的主類型 (CUI_LostPropertyForm 送出的也是 86)</summary>
        public const byte C_Type_LostProperty = 86;
        /// <summary>主類型 23 (PacketTypes.C_Type_Players) 之下: 祝福氣球 (CUI_BlessBallon 送出 23/129)</summary>
        public const byte C_Kind_Players_BlessBallon = 129;
        /// <summary>主類型 23 之下: 兌換卡 (CUI_ExchangeCardForm 送出 23/133)</summary>
        public const byte C_Kind_Players_ExchangeCard = 133;
        /// <summary>主類型 57 (Header.OpenSports) 之下: 兔子轉盤 (CUI_RouteHappyForm 送出 57/12)</summary>
        public const byte C_Kind_OpenSports_RouteHappy = 12;
        /// <summary>每次 DoUpdate 最多處理的封包數, 避免單一畫格卡住</summary>
        public const int C_MaxPacketPerUpdate = 200;

        /// <summary>
        /// Null whenever there is no connection. IsConnecting, DoUpdate and DoDisconnect all test
        /// it.
        /// </summary>
        private TcpClient m_cClient;
        /// <summary>
        /// Taken from m_cClient on connect and closed before it on disconnect.
        /// </summary>
        private NetworkStream m_cStream;
        /// <summary>
        /// Scratch buffer reused by every Read; one Read moves at most 8192 bytes.
        /// </summary>
        private readonly byte[] m_aryReadBuf = new byte[8192];
        /// <summary>
        /// Holds bytes across frames until a whole packet is present. A partial packet stays at the
        /// front; the buffer is cleared on connect and on disconnect.
        /// </summary>
        private readonly List<byte> m_tRecvBuf = new List<byte>();
        /// <summary>
        /// Host and port from the last DoConnect, kept for connecting and for log text.
        /// </summary>
        private string m_strHost = string.Empty;
        private int m_iPort;

        /// <summary>
        /// 收到封包時依主類型呼叫的處理者. 參數為去掉主類型的封包 (子類型在位置 0).
        /// </summary>
        private readonly Dictionary<byte, Action<string>> m_tHandlers = new Dictionary<byte, Action<string>>();
        /// <summary>
        /// 依主類型與子類型 (主類型 * 256 + 子類型) 登記的處理者, 先於主類型的處理者. 參數同上.
        /// </summary>
        private readonly Dictionary<int, Action<string>> m_tSubHandlers = new Dictionary<int, Action<string>>();

        /// <summary>
        /// 已連上伺服器
        /// </summary>
        public bool IsConnecting
        {
            // TcpClient.Connected reports the socket's state as of its last operation, so a silent
            // drop shows up only after a failed read or write, or after the Poll in DoUpdate.
            get { return m_cClient != null && m_cClient.Connected; }
        }

        /// <summary>
        /// Handlers exist from Awake onward, before the first DoUpdate can deliver a packet.
        /// </summary>
        void Awake()
        {
            RegisterDefaultHandlers();
        }

        void OnDestroy()
        {
            // Closes the socket when the component is destroyed, so the connection does not
            // outlive the scene object.
            DoDisconnect();
        }

        #region 連線

        /// <summary>
        /// 連線到 strHost:iPort. 原連線先關閉. 失敗傳回 false (不丟出例外).
        /// </summary>
        public bool DoConnect(string strHost, int iPort)
        {
            // The old link and its buffered bytes go first, so even a failed call leaves the
            // component disconnected.
            DoDisconnect();
            if (string.IsNullOrEmpty(strHost))
            {
                return false;
            }

            // Whitespace around the host is trimmed, and the stored value appears in every log
            // line below.
            m_strHost = strHost.Trim();
            m_iPort = iPort;
            TcpClient cClient = new TcpClient();
            try
            {
                // NoDelay turns off Nagle batching, so small packets are sent at once.
                cClient.NoDelay = true;
                // Wait blocks the calling thread for up to 5000 ms and returns false on timeout. A
                // faulted connect throws AggregateException, which is caught below.
                if (!cClient.ConnectAsync(m_strHost, m_iPort).Wait(C_ConnectTimeoutMs) || !cClient.Connected)
                {
                    cClient.Close();
                    LogConnect("Connect to " + m_strHost + ":" + m_iPort + " timeout");
                    return false;
                }
                // The client is stored only after success, so IsConnecting stays false while the
                // attempt is in progress.
                m_cClient = cClient;
                m_cStream = cClient.GetStream();
                // Clears any bytes left over before this connection.
                m_tRecvBuf.Clear();
                LogConnect("Connected to " + m_strHost + ":" + m_iPort);
                return true;
            }
            catch (Exception ex)
            {
                // The new client is closed on failure, and m_cClient stays null from the
                // disconnect above.
                cClient.Close();
                LogConnect("Connect to " + m_strHost + ":" + m_iPort + " failed: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// 關閉連線並丟棄未處理的資料
        /// </summary>
        public void DoDisconnect()
        {
            // Returns at once when there is no connection, so repeated calls are harmless.
            if (m_cClient == null)
            {
                return;
            }
            try
            {
                if (m_cStream != null)
                {
                    m_cStream.Close();
                }
                m_cClient.Close();
            }
            catch (Exception ex)
            {
                // Close errors are only logged; the fields below are reset regardless.
                LogConnect("Disconnect: " + ex.Message);
            }
            m_cStream = null;
            m_cClient = null;
            // Unprocessed bytes are dropped so that a partial packet cannot join with data from
            // the next connection.
            m_tRecvBuf.Clear();
            LogConnect("Disconnected from " + m_strHost + ":" + m_iPort);
        }

        /// <summary>
        /// 連線中斷 (對方關閉或讀寫失敗): 關閉連線並回到登入畫面
        /// </summary>
        private void OnConnectionLost(string strReason)
        {
            // Disconnects before the dialog is shown, so no further sends or reads use the broken
            // stream.
            LogConnect("Connection lost: " + strReason);
            DoDisconnect();
            try
            {
                // Nothing is shown during shutdown. Both dialog buttons get the same callback, so
                // either one returns to the login screen.
                if (WL.GameManager != null && !WL.GameClosed)
                {
                    System.Action CallBack = delegate ()
                    {
                        WL.GameManager.DisconnectToLogin();
                    };
                    Game.Logic.UIHandle.WarningMsgForm.showMsg(CallBack, CallBack, "无法与Server取得连系");
                }
            }
            catch (Exception ex)
            {
                // Dialog errors are logged so that the disconnect above still stands.
                WL.DebugLog.AddErrLog(this, ex);
            }
        }

        #endregion

        #region 送出

        /// <summary>
        /// 送出只有主類型與資料 (資料自行帶子類型或沒有子類型) 的封包
        /// </summary>
        public void SedMessage(byte byType, string strData)
        {
            // strData carries its own sub-type if there is one; null counts as empty, and the kind
            // shown in logs is 0.
            SendBody(CBaseConnect.ByteToChar(byType) + (strData ?? string.Empty), byType, 0);
        }

        /// <summary>
        /// 送出一個封包: 主類型, 子類型與資料 (資料為 CBaseConnect 編出的位元組字串)
        /// </summary>
        public void SedMessage(byte byType, byte byKind, string strData = "")
        {
            // The main type and sub-type are each written as one character before the data; a null
            // strData counts as empty.
            SendBody(CBaseConnect.ByteToChar(byType) + CBaseConnect.ByteToChar(byKind) + (strData ?? string.Empty), byType, byKind);
        }

        /// <summary>
        /// 加上長度送出 (strBody 自主類型起)
        /// </summary>
        private void SendBody(string strBody, byte byType, byte byKind)
        {
            // Packet logging happens before the connection check, so dropped sends are logged too.
            if (WL.IsDeveLogPackets)
            {
                WL.DebugLog.AddLog("Send [" + byType + "," + byKind + "] len " + strBody.Length);
            }
            // There is no queue: a send while disconnected is logged and discarded.
            if (!IsConnecting)
            {
                LogConnect("SedMessage [" + byType + "," + byKind + "] without connection");
                return;
            }

            // The length counts bytes from the main type onward and does not include the two
            // length bytes. For example, type 14, kind 2 and 3 data bytes give a length of 5.
            int iBodyLen = strBody.Length;
            // The 2-byte field holds at most 65535, so a longer body is logged and not sent.
            if (iBodyLen > ushort.MaxValue)
            {
                WL.DebugLog.AddErrLog("SedMessage [" + byType + "," + byKind + "] too long: " + iBodyLen);
                return;
            }
            byte[] aryPacket = new byte[C_PacketLenSize + iBodyLen];
            // Low byte first: a length of 300 is written as 44, then 1.
            aryPacket[0] = (byte)(iBodyLen & 0xFF);
            aryPacket[1] = (byte)(iBodyLen >> 8);
            for (int i = 0; i < iBodyLen; i++)
            {
                char ch = strBody[i];
                // 封包字串每個字元是一個位元組; 超出 0 ~ 255 的字元無法送出, 以 '?' 代替
                aryPacket[C_PacketLenSize + i] = ch <= 0xFF ? (byte)ch : (byte)'?';
            }

            try
            {
                // This is a synchronous write of the whole packet on the caller's thread.
                m_cStream.Write(aryPacket, 0, aryPacket.Length);
            }
            catch (Exception ex)
            {
                // A write failure is treated like a lost connection.
                OnConnectionLost(ex.Message);
            }
        }

        #endregion

        #region 接收

        /// <summary>
        /// 每畫格由 CGame 呼叫: 讀出已到達的資料, 把完整的封包交給處理者
        /// </summary>
        public void DoUpdate()
        {
            // Returns immediately while disconnected, so CGame can call this every frame.
            if (m_cClient == null)
            {
                return;
            }

            try
            {
                // Drains everything already received without blocking; the read size is capped at
                // the scratch buffer length.
                while (m_cClient != null && m_cClient.Available > 0)
                {
                    int iRead = m_cStream.Read(m_aryReadBuf, 0, Math.Min(m_aryReadBuf.Length, m_cClient.Available));
                    // A read of 0 means no more data this frame.
                    if (iRead <= 0)
                    {
                        break;
                    }
                    for (int i = 0; i < iRead; i++)
                    {
                        m_tRecvBuf.Add(m_aryReadBuf[i]);
                    }
                }
                // 對方已關閉: 可讀但沒有資料
                if (m_cClient != null && m_cClient.Client.Poll(0, SelectMode.SelectRead) && m_cClient.Available == 0)
                {
                    // Packets that arrived before the close still reach their handlers, up to 200
                    // of them; anything left is dropped when OnConnectionLost disconnects.
                    DispatchReceived();
                    OnConnectionLost("closed by server");
                    return;
                }
            }
            catch (Exception ex)
            {
                // Bytes already buffered are discarded by the disconnect inside OnConnectionLost.
                OnConnectionLost(ex.Message);
                return;
            }

            // Runs after reading so that packets completed by this frame's bytes are handled in
            // the same frame.
            DispatchReceived();
        }

        /// <summary>
        /// 從接收緩衝取出完整封包並分派
        /// </summary>
        private void DispatchReceived()
        {
            // At most 200 packets are handled per call; the rest wait in the buffer for the next
            // DoUpdate.
            int iCount = 0;
            while (m_tRecvBuf.Count >= C_PacketLenSize && iCount < C_MaxPacketPerUpdate)
            {
                // The length is read little-endian: bytes 7 and 1 give 7 + 256 = 263.
                int iBodyLen = m_tRecvBuf[0] | (m_tRecvBuf[1] << 8);
                // The packet is incomplete, so its bytes stay at the front until more data
                // arrives.
                if (m_tRecvBuf.Count < C_PacketLenSize + iBodyLen)
                {
                    break;
                }
                // Each byte becomes a char from 0 to 255, matching the CBaseConnect string
                // encoding.
                StringBuilder sb = new StringBuilder(iBodyLen);
                for (int i = 0; i < iBodyLen; i++)
                {
                    sb.Append((char)m_tRecvBuf[C_PacketLenSize + i]);
                }
                // Bytes are removed before the handler runs, so a handler that disconnects, and so
                // clears the buffer, ends the loop through its Count check.
                m_tRecvBuf.RemoveRange(0, C_PacketLenSize + iBodyLen);
                iCount++;
                // A length of 0 is consumed and skipped, because RevPacket needs at least the main
                // type.
                if (iBodyLen > 0)
                {
                    RevPacket(sb.ToString());
                }
            }
        }

        /// <summary>
        /// 分派一個封包 (位置 0 為主類型). 處理者的錯誤記錄後略過, 不影響後面的封包.
        /// </summary>
        public void RevPacket(string strPacket)
        {
            // strPacket must hold at least one character; DispatchReceived guarantees this.
            byte byType = CBaseConnect.CharToByte(strPacket, 0);
            // After this cut the sub-type, if present, is at position 0.
            string strRest = strPacket.Substring(1);
            if (WL.IsDeveLogPackets)
            {
                WL.DebugLog.AddLog("Rev [" + byType + "] len " + strRest.Length);
            }

            Action<string> fHandler;
            // The sub-type entry wins: 63/7 looks up key 63*256+7 = 16135 and finds its entry.
            // 63/2 has no entry in these registrations, so it falls back to the main 63 handler.
            // An empty remainder skips the sub-type lookup.
            if ((strRest.Length == 0 || !m_tSubHandlers.TryGetValue(byType * 256 + CBaseConnect.CharToByte(strRest, 0), out fHandler))
                && !m_tHandlers.TryGetValue(byType, out fHandler))
            {
                // Packets with no matching handler are logged and dropped.
                LogConnect("Rev packet of unhandled type " + byType);
                return;
            }
            try
            {
                // The handler runs synchronously inside DoUpdate's call.
                fHandler(strRest);
            }
            catch (Exception ex)
            {
                // A handler exception is logged, and the next packet is still dispatched.
                WL.DebugLog.AddErrLog(this, ex);
            }
        }

        /// <summary>
        /// 登記 (或以 null 取消) 一個主類型的處理者
        /// </summary>
        public void RegisterHandler(byte byType, Action<string> fHandler)
        {
            // Passing null unregisters the main type.
            if (fHandler == null)
            {
                m_tHandlers.Remove(byType);
            }
            else
            {
                // The indexer replaces any earlier handler, so the last registration wins.
                m_tHandlers[byType] = fHandler;
            }
        }

        /// <summary>
        /// 登記 (或以 null 取消) 一個主類型之下一個子類型的處理者
        /// </summary>
        public void RegisterHandler(byte byType, byte byKind, Action<string> fHandler)
        {
            if (fHandler == null)
            {
                // byType*256+byKind gives a different key for every pair, from 0 to 65535.
                m_tSubHandlers.Remove(byType * 256 + byKind);
            }
            else
            {
                m_tSubHandlers[byType * 256 + byKind] = fHandler;
            }
        }

        /// <summary>
        /// The position is passed by ref so that each reader call advances it for the next.
        /// </summary>
        private delegate void FRevSub(string s, ref int iPos);

        /// <summary>
        /// 登記一個 (主類型, 子類型) 的處理者; fRev 自子類型之後的位置讀起
        /// </summary>
        private void On(byte byType, byte byKind, FRevSub fRev)
        {
            RegisterHandler(byType, byKind, delegate (string s)
            {
                // Position 1 skips the sub-type, which sits at 0 in the remainder.
                int iPos = 1;
                fRev(s, ref iPos);
            });
        }

        // 各區的處理者 (CConnect.*.cs)
        partial void RegisterLoginMapHandlers();
        partial void RegisterItemHandlers();
        partial void RegisterSocialHandlers();
        partial void RegisterFightHandlers();
        partial void RegisterEventHandlers();

        /// <summary>
        /// 主類型已知 (Game.PacketType.PacketTypes) 的各管理者
        /// </summary>
        private void RegisterDefaultHandlers()
        {
            // A partial method with no body makes its call here do nothing. Since sub-type and
            // main-type handlers sit in separate tables, the order of these calls does not affect
            // precedence.
            RegisterLoginMapHandlers();
            RegisterItemHandlers();
            RegisterSocialHandlers();
            RegisterFightHandlers();
            RegisterEventHandlers();
            // Main-type handlers receive the whole remainder with the sub-type at position 0.
            RegisterHandler(Game.PacketType.PacketTypes.C_Type_HangingNet, delegate (string s)
            {
                if (WL.GameManager.HangingNetManager) WL.GameManager.HangingNetManager.RevPacketFromGS(s);
            });
            RegisterHandler(Game.PacketType.PacketTypes.C_Type_Advertisement, delegate (string s)
            {
                if (WL.GameManager.AdvertisementManager) WL.GameManager.AdvertisementManager.RevPacketFromGS(s);
            });
            RegisterHandler(Game.PacketType.PacketTypes.C_Type_OnlineLottery, delegate (string s)
            {
                if (WL.GameManager.OnlineLotteryManager) WL.GameManager.OnlineLotteryManager.RevPacketFromGS(s);
            });
            RegisterHandler(Game.PacketType.PacketTypes.C_Type_PK, delegate (string s)
            {
                int iPos = 0;
                // The sub-type is read here, so PkManager starts after it.
                byte byKind = CBaseConnect.PacketReadOne<byte>(s, ref iPos);
                if (WL.GameManager.PkManager) WL.GameManager.PkManager.RevPacketFromGS(byKind, s, ref iPos);
            });
            // 45: 結婚 (與送出的結婚訊息同一主類型)
            RegisterHandler(C_Type_Marry, delegate (string s)
            {
                int iPos = 0;
                byte byKind = CBaseConnect.PacketReadOne<byte>(s, ref iPos);
                if (WL.GameManager.WeddingManager) WL.GameManager.WeddingManager.RevMessage(byKind, s, ref iPos);
            });
            // 23 玩家: 子類型 95 修理交通工具, 129 祝福氣球, 133 兌換卡, 0xD5 潛化 (其後子類型 1 = 結果),
            // 0xD6 迷魂石 (其後子類型 1, 5), 0xD7 木頭人收益 (與送出的 23/95, 23/129, 23/133, 23/126 同一主類型)
            RegisterHandler(Game.PacketType.PacketTypes.C_Type_Players, delegate (string s)
            {
                int iPos = 0;
                byte byKind = CBaseConnect.PacketReadOne<byte>(s, ref iPos);
                // Kinds not listed are ignored. Kinds that have sub-type entries, such as 89 and
                // 131, never reach this switch.
                switch (byKind)
                {
                    case Game.PacketType.PacketTypes.C_Type_Players_FixTraffic:
                        if (WL.GameManager.RepairVehicleManager) WL.GameManager.RepairVehicleManager.RevServerPacket(s, ref iPos);
                        break;
                    case C_Kind_Players_BlessBallon:
                        if (Game.Logic.UIHandle.UI_BlessBallon) Game.Logic.UIHandle.UI_BlessBallon.RevCommand(s, ref iPos);
                        break;
                    case C_Kind_Players_ExchangeCard:
                        if (WL.GameManager.ExchangeCardManager) WL.GameManager.ExchangeCardManager.RevServerPacket(s, ref iPos);
                        break;
                    case Game.PacketType.PacketTypes.C_Type_Players_PotentialEnergy:
                        if (WL.GameManager.PotentialEnergyManager) WL.GameManager.PotentialEnergyManager.RevPacketFromGS(s, ref iPos);
                        break;
                    case Game.PacketType.PacketTypes.C_Type_Players_ConfuseStone:
                        if (WL.GameManager.ConfuseStoneManager) WL.GameManager.ConfuseStoneManager.RevPacketFromGS(s, ref iPos);
                        break;
                    case Game.PacketType.PacketTypes.C_Type_Players_WoodManExpTime:
                        if (WL.InGamePlayer != null) WL.InGamePlayer.RevWoodManExpTime(s, ref iPos);
                        break;
                }
            });
            // The start position 0 is passed by value, pointing at the sub-type.
            RegisterHandler(Game.PacketType.PacketTypes.C_Type_184, delegate (string s)
            {
                if (WL.GameManager.UpgradeAbilityManage) WL.GameManager.UpgradeAbilityManage.RevPacketFromGS(s, 0);
            });
            RegisterHandler(Game.PacketType.PacketTypes.C_Type_185, delegate (string s)
            {
                int iPos = 0;
                if (WL.GameManager.AutoGatherManage) WL.GameManager.AutoGatherManage.RevPacketFromGS(s, ref iPos);
            });
            // 186 同心協力合戰 (子類型 PacketTypes.C_Type_186_*, 由處理者讀出)
            RegisterHandler(Game.PacketType.PacketTypes.C_Type_186, delegate (string s)
            {
                int iPos = 0;
                if (WL.GameManager.CooperateFightManager) WL.GameManager.CooperateFightManager.RevServerPacket(s, ref iPos);
            });
            // 187 據點爭奪戰 (子類型 PacketTypes.C_Type_187_* = EOrgOccSideServerKind; 表單送出的也是 187)
            RegisterHandler(Game.PacketType.PacketTypes.C_Type_187, delegate (string s)
            {
                int iPos = 0;
                byte byKind = CBaseConnect.PacketReadOne<byte>(s, ref iPos);
                if (WL.GameManager.OrgOccupiedBattleMgr) WL.GameManager.OrgOccupiedBattleMgr.RevServerPacket(s, ref iPos, byKind);
            });
            // 188: 子類型 1 寵物模型 (C_Type_188_ChangeModeling), 2 活動列表 (CActivityListManage.C_Kind_AskActList, 由處理者讀出)
            RegisterHandler(Game.PacketType.PacketTypes.C_Type_188, delegate (string s)
            {
                int iPos = 0;
                byte byKind = CBaseConnect.PacketReadOne<byte>(s, ref iPos);
                // For 188 only kinds 1 and 2 are routed; any other kind is ignored.
                if (byKind == Game.PacketType.PacketTypes.C_Type_188_ChangeModeling)
                {
                    if (WL.GameManager.FNpcManage) WL.GameManager.FNpcManage.RevChangePetPacket(s, ref iPos, byKind);
                }
                else if (byKind == CActivityListManage.C_Kind_AskActList)
                {
                    // Resets to 0 so ActivityListManage reads the sub-type itself.
                    iPos = 0;
                    if (WL.GameManager.ActivityListManage) WL.GameManager.ActivityListManage.RevServerPacket(s, ref iPos);
                }
            });
            // 15 組隊 (E_RelatedOption); 搭乘團 (CTrafficOrgManager) 的回覆子類型在本專案中找不到, 不分派
            RegisterHandler((byte)Game.Type.E_Protocol.C_TeamRelated, delegate (string s)
            {
                int iPos = 0;
                byte byKind = CBaseConnect.PacketReadOne<byte>(s, ref iPos);
                // The kind is passed separately, and iPos is already past it.
                if (WL.GameManager.TeamManager) WL.GameManager.TeamManager.RevServerMsg(s, byKind, ref iPos);
            });
            // 1 寵物轉職 (與 CUI_PetCareerForm 送出的 ProtocolGS2C.NPCInfo1Runes 同一主類型, 子類型由處理者讀出)
            RegisterHandler((byte)Game.Type.ProtocolGS2C.NPCInfo1Runes, delegate (string s)
            {
                int iPos = 0;
                if (WL.GameManager.PetCareerManager) WL.GameManager.PetCareerManager.RevServerPacket(s, ref iPos);
            });
            // 0x20 聊天: 子類型 1 表情 (C_Type_032_Emotion)
            RegisterHandler(Game.PacketType.PacketTypes.C_Type_032, delegate (string s)
            {
                int iPos = 0;
                byte byKind = CBaseConnect.PacketReadOne<byte>(s, ref iPos);
                // Only the emotion kind is routed, and only when the manager exists.
                if (byKind == Game.PacketType.PacketTypes.C_Type_032_Emotion && WL.GameManager.EmotiomActionManager) WL.GameManager.EmotiomActionManager.RevEmotion(s, ref iPos);
            });
            // 57 付費小遊戲: 子類型 12 為兔子轉盤 (CUI_RouteHappyForm 的 C_MsgCategory / C_MsgHeader)
            RegisterHandler(Header.OpenSports, delegate (string s)
            {
                int iPos = 0;
                byte byKind = CBaseConnect.PacketReadOne<byte>(s, ref iPos);
                if (byKind == C_Kind_OpenSports_RouteHappy && Game.Logic.UIHandle.RouteHappyForm) Game.Logic.UIHandle.RouteHappyForm.RevPacket(s, ref iPos);
            });
            // 66 營地家具: 子類型 cu_MovePos 為家中寵物 (其後一個 byte 為 EPacketType)
            RegisterHandler((byte)Game.Type.EGPacketType.gpt_CampUtensil, delegate (string s)
            {
                int iPos = 0;
                byte byKind = CBaseConnect.PacketReadOne<byte>(s, ref iPos);
                if (byKind == (byte)Game.Type.ECampUtensil.cu_MovePos && WL.GameManager.IdleNpcInHouseManager) WL.GameManager.IdleNpcInHouseManager.RevGSPacket(s, ref iPos);
            });
            // 72 黑板 (子類型 1 全部, 2 儲存結果; 與 CUI_BlackBoard 送出的同一主類型)
            RegisterHandler(C_Type_BlackBoard, delegate (string s)
            {
                int iPos = 0;
                byte byKind = CBaseConnect.PacketReadOne<byte>(s, ref iPos);
                if (Game.Logic.UIHandle.UI_BlackBoardForm) Game.Logic.UIHandle.UI_BlackBoardForm.RevMsgs(byKind, s, ref iPos);
            });
            // 74 GPS: 子類型 1 定位結果 (C_Type_GPS_SendLocate)
            RegisterHandler(Game.PacketType.PacketTypes.C_Type_GPS, delegate (string s)
            {
                int iPos = 0;
                byte byKind = CBaseConnect.PacketReadOne<byte>(s, ref iPos);
                if (byKind == Game.PacketType.PacketTypes.C_Type_GPS_SendLocate && WL.GameManager.GPSManager) WL.GameManager.GPSManager.RevGPSLocateResult(s, ref iPos);
            });
            // 86 失物 (與 CUI_LostPropertyForm 送出的同一主類型)
            RegisterHandler(C_Type_LostProperty, delegate (string s)
            {
                int iPos = 0;
                byte byKind = CBaseConnect.PacketReadOne<byte>(s, ref iPos);
                if (WL.GameManager.LostPropertyManager) WL.GameManager.LostPropertyManager.RevServerPacket(s, ref iPos, byKind);
            });
            // 87 組織 (NetMessageState.NJ_GuildOperate, 註解中的 NewOrg 編號為子類型)
            RegisterHandler((byte)Game.Type.NetMessageState.NJ_GuildOperate, delegate (string s)
            {
                int iPos = 0;
                byte byKind = CBaseConnect.PacketReadOne<byte>(s, ref iPos);
                // Reached only for 87 kinds without a sub-type entry from RegisterSocialHandlers.
                if (WL.GameManager.OrganManager) RevOrgan(WL.GameManager.OrganManager, byKind, s, ref iPos);
            });
            // 92 NPC 行為: 寵物轉生 (子類型 E_PetReborn_Event)
            RegisterHandler((byte)Game.Type.E_Behave.NPC, delegate (string s)
            {
                int iPos = 0;
                byte byKind = CBaseConnect.PacketReadOne<byte>(s, ref iPos);
                if (WL.GameManager.PetRebornManager) WL.GameManager.PetRebornManager.RevServerPacket(s, ref iPos, byKind);
            });
            // 108 猜謎活動 (子類型之後一個 byte 為 ConundrunGameCode)
            RegisterHandler((byte)ActivityGameType.C_EXGAME, delegate (string s)
            {
                int iPos = 0;
                byte byKind = CBaseConnect.PacketReadOne<byte>(s, ref iPos);
                if (WL.GameManager.ConundrumGameMgr) WL.GameManager.ConundrumGameMgr.RevCommand(s, ref iPos, byKind);
            });
            // 152 變身道具 (子類型 1 狀態, 2 結果, 3 訊息, 由處理者讀出)
            RegisterHandler((byte)E_MessagePacket.eNowChangeTool, delegate (string s)
            {
                int iPos = 0;
                if (WL.GameManager.ChangeBodyManager) WL.GameManager.ChangeBodyManager.RevServerMsg(s, ref iPos);
            });
            // 63 登入 (CUI_Login 送出的也是 63): 子類型依 CUI_Login 註解的編號 2 選角色, 3 / 4 進入創角色 (有 / 無舊帳號), 5 刪除角色
            RegisterHandler(C_Type_Login, delegate (string s)
            {
                // This handler sees only 63 kinds without sub-type entries, such as 2 to 5.
                int iPos = 0;
                byte byKind = CBaseConnect.PacketReadOne<byte>(s, ref iPos);
                CUI_Login cLogin = WL.GameManager.UILogin;
                // The Unity bool check also rejects a destroyed login form.
                if (!cLogin) return;
                switch (byKind)
                {
                    // Gets the whole remainder with the sub-type at 0, the same as the 9/1
                    // handler.
                    case 2: cLogin.RevCharacterToSelect(s); break;
                    case 3: cLogin.RevCreateRole(s); break;
                    case 4: cLogin.RevCreateRole2(); break;
                    // Only role deletion continues from the position after the kind.
                    case 5: cLogin.RevDeleteRole(s, ref iPos); break;
                }
            });
            // 35 申請帳號: 子類型 5 結果 (CUI_Login 送出 35/5 要求)
            RegisterHandler(C_Type_RequestAccPass, delegate (string s)
            {
                int iPos = 0;
                byte byKind = CBaseConnect.PacketReadOne<byte>(s, ref iPos);
                if (byKind == C_Kind_RequestAccPass && WL.GameManager.UILogin) WL.GameManager.UILogin.RevRequestAccPassResult(s, ref iPos);
            });
            // 153 聯盟秘書: 副本
            RegisterHandler((byte)NonPlayerChar.ALLIANCE_SECRETARY, delegate (string s)
            {
                int iPos = 0;
                byte byKind = CBaseConnect.PacketReadOne<byte>(s, ref iPos);
                if (WL.GameManager.DuplicationManager) WL.GameManager.DuplicationManager.RevServerPacket(s, ref iPos, byKind);
            });
        }

        /// <summary>
        /// 組織訊息依子類型 (COrganManager 註解中的 NewOrg 編號) 分派; iPos 在子類型之後
        /// </summary>
        private static void RevOrgan(COrganManager cOrgan, byte byKind, string s, ref int iPos)
        {
            // Kinds not listed are ignored; iPos already points past the kind.
            switch (byKind)
            {
                case 44: cOrgan.RevUpdateMemberConnectStatus(s, ref iPos); break;
                case 56: cOrgan.RevRandomOrgList(s, ref iPos); break;
                case 58: cOrgan.RevApplyAddOrgAns(s, ref iPos); break;
                case 70: cOrgan.RevPlayerApplyAddOrg(s, ref iPos); break;
                case 72: cOrgan.RevClearApplyInfo(s, ref iPos); break;
                case 74: cOrgan.RevClearAllApplyInfo(s, ref iPos); break;
                case 100: cOrgan.RevCreateMsg(s, ref iPos); break;
                case 101: cOrgan.Receive(s, ref iPos); break;
                case 109: cOrgan.RevDelMember(s, ref iPos); break;
                case 110: cOrgan.RevDelMemberMsg(s, ref iPos); break;
                case 114: cOrgan.RevDisMissArmy(s, ref iPos); break;
                case 115: cOrgan.RevSceneAllTitle(s, ref iPos); break;
                case 116: cOrgan.RevNewMemo(s, ref iPos); break;
                case 117: cOrgan.RevSetDeputy(s, ref iPos); break;
                case 118: cOrgan.RevSetNonDeputy(s, ref iPos); break;
                // This kind carries no data, so nothing is read.
                case 121: cOrgan.RevUseDefineText(); break;
                case 123: cOrgan.RevAskSetSubChief(s, ref iPos); break;
                case 126: cOrgan.RevDismissData(s, ref iPos); break;
                case 129: cOrgan.RevAskSetChief(s, ref iPos); break;
                case 131: cOrgan.RevSetDuty(s, ref iPos); break;
                case 134: cOrgan.RevSuccessMsg(s, ref iPos); break;
                case 135: cOrgan.RevAbdicate(s, ref iPos); break;
                case 137: cOrgan.RevUpdateMemberInfo(s, ref iPos); break;
                case 144: cOrgan.RevSearchOrgAns(s, ref iPos); break;
            }
        }

        #endregion

        /// <summary>
        /// Writes only when WL.IsDeveLogConnect is set, and every message gets the [CConnect]
        /// prefix.
        /// </summary>
        private void LogConnect(string strMsg)
        {
            if (WL.IsDeveLogConnect)
            {
                WL.DebugLog.AddLog("[CConnect] " + strMsg);
            }
        }
    }
}
