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
    public class CConnect : MonoBehaviour
    {
        /// <summary>封包長度欄位的位元組數</summary>
        public const int C_PacketLenSize = 2;
        /// <summary>連線逾時 (毫秒)</summary>
        public const int C_ConnectTimeoutMs = 5000;
        /// <summary>結婚訊息的主類型 (CWeddingManager, CUI_WeddingForm 送出的也是 45)</summary>
        public const byte C_Type_Marry = 45;
        /// <summary>每次 DoUpdate 最多處理的封包數, 避免單一畫格卡住</summary>
        public const int C_MaxPacketPerUpdate = 200;

        private TcpClient m_cClient;
        private NetworkStream m_cStream;
        private readonly byte[] m_aryReadBuf = new byte[8192];
        private readonly List<byte> m_tRecvBuf = new List<byte>();
        private string m_strHost = string.Empty;
        private int m_iPort;

        /// <summary>
        /// 收到封包時依主類型呼叫的處理者. 參數為去掉主類型的封包 (子類型在位置 0).
        /// </summary>
        private readonly Dictionary<byte, Action<string>> m_tHandlers = new Dictionary<byte, Action<string>>();

        /// <summary>
        /// 已連上伺服器
        /// </summary>
        public bool IsConnecting
        {
            get { return m_cClient != null && m_cClient.Connected; }
        }

        void Awake()
        {
            RegisterDefaultHandlers();
        }

        void OnDestroy()
        {
            DoDisconnect();
        }

        #region 連線

        /// <summary>
        /// 連線到 strHost:iPort. 原連線先關閉. 失敗傳回 false (不丟出例外).
        /// </summary>
        public bool DoConnect(string strHost, int iPort)
        {
            DoDisconnect();
            if (string.IsNullOrEmpty(strHost))
            {
                return false;
            }

            m_strHost = strHost.Trim();
            m_iPort = iPort;
            TcpClient cClient = new TcpClient();
            try
            {
                cClient.NoDelay = true;
                if (!cClient.ConnectAsync(m_strHost, m_iPort).Wait(C_ConnectTimeoutMs) || !cClient.Connected)
                {
                    cClient.Close();
                    LogConnect("Connect to " + m_strHost + ":" + m_iPort + " timeout");
                    return false;
                }
                m_cClient = cClient;
                m_cStream = cClient.GetStream();
                m_tRecvBuf.Clear();
                LogConnect("Connected to " + m_strHost + ":" + m_iPort);
                return true;
            }
            catch (Exception ex)
            {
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
                LogConnect("Disconnect: " + ex.Message);
            }
            m_cStream = null;
            m_cClient = null;
            m_tRecvBuf.Clear();
            LogConnect("Disconnected from " + m_strHost + ":" + m_iPort);
        }

        /// <summary>
        /// 連線中斷 (對方關閉或讀寫失敗): 關閉連線並回到登入畫面
        /// </summary>
        private void OnConnectionLost(string strReason)
        {
            LogConnect("Connection lost: " + strReason);
            DoDisconnect();
            try
            {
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
            SendBody(CBaseConnect.ByteToChar(byType) + (strData ?? string.Empty), byType, 0);
        }

        /// <summary>
        /// 送出一個封包: 主類型, 子類型與資料 (資料為 CBaseConnect 編出的位元組字串)
        /// </summary>
        public void SedMessage(byte byType, byte byKind, string strData = "")
        {
            SendBody(CBaseConnect.ByteToChar(byType) + CBaseConnect.ByteToChar(byKind) + (strData ?? string.Empty), byType, byKind);
        }

        /// <summary>
        /// 加上長度送出 (strBody 自主類型起)
        /// </summary>
        private void SendBody(string strBody, byte byType, byte byKind)
        {
            if (WL.IsDeveLogPackets)
            {
                WL.DebugLog.AddLog("Send [" + byType + "," + byKind + "] len " + strBody.Length);
            }
            if (!IsConnecting)
            {
                LogConnect("SedMessage [" + byType + "," + byKind + "] without connection");
                return;
            }

            int iBodyLen = strBody.Length;
            if (iBodyLen > ushort.MaxValue)
            {
                WL.DebugLog.AddErrLog("SedMessage [" + byType + "," + byKind + "] too long: " + iBodyLen);
                return;
            }
            byte[] aryPacket = new byte[C_PacketLenSize + iBodyLen];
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
                m_cStream.Write(aryPacket, 0, aryPacket.Length);
            }
            catch (Exception ex)
            {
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
            if (m_cClient == null)
            {
                return;
            }

            try
            {
                while (m_cClient != null && m_cClient.Available > 0)
                {
                    int iRead = m_cStream.Read(m_aryReadBuf, 0, Math.Min(m_aryReadBuf.Length, m_cClient.Available));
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
                    DispatchReceived();
                    OnConnectionLost("closed by server");
                    return;
                }
            }
            catch (Exception ex)
            {
                OnConnectionLost(ex.Message);
                return;
            }

            DispatchReceived();
        }

        /// <summary>
        /// 從接收緩衝取出完整封包並分派
        /// </summary>
        private void DispatchReceived()
        {
            int iCount = 0;
            while (m_tRecvBuf.Count >= C_PacketLenSize && iCount < C_MaxPacketPerUpdate)
            {
                int iBodyLen = m_tRecvBuf[0] | (m_tRecvBuf[1] << 8);
                if (m_tRecvBuf.Count < C_PacketLenSize + iBodyLen)
                {
                    break;
                }
                StringBuilder sb = new StringBuilder(iBodyLen);
                for (int i = 0; i < iBodyLen; i++)
                {
                    sb.Append((char)m_tRecvBuf[C_PacketLenSize + i]);
                }
                m_tRecvBuf.RemoveRange(0, C_PacketLenSize + iBodyLen);
                iCount++;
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
            byte byType = CBaseConnect.CharToByte(strPacket, 0);
            string strRest = strPacket.Substring(1);
            if (WL.IsDeveLogPackets)
            {
                WL.DebugLog.AddLog("Rev [" + byType + "] len " + strRest.Length);
            }

            if (m_tHandlers.Count == 0)
            {
                RegisterDefaultHandlers();
            }
            Action<string> fHandler;
            if (!m_tHandlers.TryGetValue(byType, out fHandler))
            {
                LogConnect("Rev packet of unhandled type " + byType);
                return;
            }
            try
            {
                fHandler(strRest);
            }
            catch (Exception ex)
            {
                WL.DebugLog.AddErrLog(this, ex);
            }
        }

        /// <summary>
        /// 登記 (或以 null 取消) 一個主類型的處理者
        /// </summary>
        public void RegisterHandler(byte byType, Action<string> fHandler)
        {
            if (fHandler == null)
            {
                m_tHandlers.Remove(byType);
            }
            else
            {
                m_tHandlers[byType] = fHandler;
            }
        }

        /// <summary>
        /// 主類型已知 (Game.PacketType.PacketTypes) 的各管理者
        /// </summary>
        private void RegisterDefaultHandlers()
        {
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
            // 0xD5 潛化 (子類型 1 = 結果), 0xD6 迷魂石 (子類型 1, 5)
            RegisterHandler(Game.PacketType.PacketTypes.C_Type_Players_PotentialEnergy, delegate (string s)
            {
                int iPos = 0;
                if (WL.GameManager.PotentialEnergyManager) WL.GameManager.PotentialEnergyManager.RevPacketFromGS(s, ref iPos);
            });
            RegisterHandler(Game.PacketType.PacketTypes.C_Type_Players_ConfuseStone, delegate (string s)
            {
                int iPos = 0;
                if (WL.GameManager.ConfuseStoneManager) WL.GameManager.ConfuseStoneManager.RevPacketFromGS(s, ref iPos);
            });
            RegisterHandler(Game.PacketType.PacketTypes.C_Type_184, delegate (string s)
            {
                if (WL.GameManager.UpgradeAbilityManage) WL.GameManager.UpgradeAbilityManage.RevPacketFromGS(s, 0);
            });
            RegisterHandler(Game.PacketType.PacketTypes.C_Type_185, delegate (string s)
            {
                int iPos = 0;
                if (WL.GameManager.AutoGatherManage) WL.GameManager.AutoGatherManage.RevPacketFromGS(s, ref iPos);
            });
        }

        #endregion

        private void LogConnect(string strMsg)
        {
            if (WL.IsDeveLogConnect)
            {
                WL.DebugLog.AddLog("[CConnect] " + strMsg);
            }
        }
    }
}
