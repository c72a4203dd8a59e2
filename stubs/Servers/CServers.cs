// Stand-in of the two servers that the client talks to and that this project doesn't hold. Not the real servers:
// no game logic and no canned answers. Run it in another terminal before the start: `dotnet run --project stubs/Servers`.
// - Download server: HTTP on the address of src/Game/Download/DownloadUrlPath.Local.txt (its first address line),
//   serving the files of content/ (a request for /PC/Data/X.txt answers content/PC/Data/X.txt), 404 for what isn't there.
// - Game server: TCP on every GS address of src/Game/Connect/ServerIP.Local.txt, port 6414 each (it prints which one a
//   client connected to). Prints each packet that the client sends; sends the packets typed on the standard input, one
//   a line: <main> <sub> <field> ...
//   Fields: b:5 (byte), w:300 (word), i:70000 (int), s:text or s:"two words" (length byte, then the text: ASCII),
//   x:0a0b (raw bytes in hex). Coded with the game's CBaseConnect and framed as CConnect reads them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Game.Connect;

public static class CServers
{
    /// <summary>CUI_Login 連線的遊戲伺服器埠 (程式中固定)</summary>
    const int C_GSPort = 6414;

    static readonly object s_oLock = new object();
    /// <summary>目前連上的客戶端 (新的連線取代舊的)</summary>
    static TcpClient s_cClient;

    public static void Main()
    {
        string strRoot = FindRoot();
        StartDownloadServer(strRoot);
        StartGameServer(strRoot);

        string strLine;
        while ((strLine = Console.ReadLine()) != null)
        {
            if (strLine.Trim().Length > 0)
            {
                SendTypedPacket(strLine);
            }
        }
        // 標準輸入已關閉 (例如在背景執行): 伺服器繼續服務
        Thread.Sleep(Timeout.Infinite);
    }

    /// <summary>專案根目錄 (有 Game.sln 的目錄)</summary>
    static string FindRoot()
    {
        DirectoryInfo cDir = new DirectoryInfo(AppContext.BaseDirectory);
        while (cDir != null && !File.Exists(Path.Combine(cDir.FullName, "Game.sln")))
        {
            cDir = cDir.Parent;
        }
        return cDir != null ? cDir.FullName : Directory.GetCurrentDirectory();
    }

    /// <summary>檔案中第一個 "名稱*位址" 行的位址 ("//" 起始的行為註解)</summary>
    static string FirstAddress(string strFile, string strNamePrefix)
    {
        List<string> listAddresses = Addresses(strFile, strNamePrefix);
        if (listAddresses.Count == 0)
        {
            throw new InvalidDataException("no address line in " + strFile);
        }
        return listAddresses[0];
    }

    /// <summary>檔案中每個 "名稱*位址" 行的位址, 重複的只算一次</summary>
    static List<string> Addresses(string strFile, string strNamePrefix)
    {
        List<string> listAddresses = new List<string>();
        foreach (string strLine in File.ReadAllLines(strFile))
        {
            int iSep = strLine.IndexOf('*');
            if (!strLine.TrimStart().StartsWith("//") && iSep > 0 && strLine.TrimStart().StartsWith(strNamePrefix) &&
                !listAddresses.Contains(strLine.Substring(iSep + 1).Trim()))
            {
                listAddresses.Add(strLine.Substring(iSep + 1).Trim());
            }
        }
        return listAddresses;
    }

    #region 下載伺服器

    static void StartDownloadServer(string strRoot)
    {
        Uri cBase = new Uri(FirstAddress(Path.Combine(strRoot, "src/Game/Download/DownloadUrlPath.Local.txt"), ""));
        string strContent = Path.Combine(strRoot, "content");
        HttpListener cHttp = new HttpListener();
        cHttp.Prefixes.Add(cBase.GetLeftPart(UriPartial.Path));
        cHttp.Start();
        Console.WriteLine("[HTTP] serving " + strContent + " at " + cBase);

        new Thread(() =>
        {
            while (true)
            {
                HttpListenerContext cContext = cHttp.GetContext();
                string strPath = Uri.UnescapeDataString(cContext.Request.Url.AbsolutePath);
                string strFile = Path.Combine(strContent, strPath.Substring(cBase.AbsolutePath.Length));
                try
                {
                    if (File.Exists(strFile))
                    {
                        byte[] aryData = File.ReadAllBytes(strFile);
                        cContext.Response.ContentType = "application/octet-stream";
                        cContext.Response.ContentLength64 = aryData.Length;
                        cContext.Response.OutputStream.Write(aryData, 0, aryData.Length);
                        Console.WriteLine("[HTTP] " + cContext.Request.HttpMethod + " " + strPath + " -> 200 (" + aryData.Length + " bytes)");
                    }
                    else
                    {
                        cContext.Response.StatusCode = 404;
                        Console.WriteLine("[HTTP] " + cContext.Request.HttpMethod + " " + strPath + " -> 404");
                    }
                    cContext.Response.Close();
                }
                catch (Exception ex)
                {
                    Console.WriteLine("[HTTP] " + strPath + " -> " + ex.Message);
                }
            }
        }) { IsBackground = true }.Start();
    }

    #endregion

    #region 遊戲伺服器

    static void StartGameServer(string strRoot)
    {
        foreach (string strHost in Addresses(Path.Combine(strRoot, "src/Game/Connect/ServerIP.Local.txt"), "GS"))
        {
            ListenGameServer(strHost);
        }
    }

    /// <summary>一個 GS 位址的遊戲伺服器: 所有位址共用同一個目前的客戶端</summary>
    static void ListenGameServer(string strHost)
    {
        TcpListener cListener = new TcpListener(IPAddress.Parse(strHost), C_GSPort);
        cListener.Start();
        Console.WriteLine("[GS] listening on " + strHost + ":" + C_GSPort + "; type packets as <main> <sub> <field> ...");

        new Thread(() =>
        {
            while (true)
            {
                TcpClient cClient = cListener.AcceptTcpClient();
                lock (s_oLock)
                {
                    if (s_cClient != null)
                    {
                        s_cClient.Close();
                    }
                    s_cClient = cClient;
                }
                Console.WriteLine("[GS] connected " + cClient.Client.RemoteEndPoint + " to " + strHost + ":" + C_GSPort);
                new Thread(() => ReadClientPackets(cClient)) { IsBackground = true }.Start();
            }
        }) { IsBackground = true }.Start();
    }

    /// <summary>讀出客戶端送來的封包 ([長度 word][主類型][子類型][資料]) 並各印一行</summary>
    static void ReadClientPackets(TcpClient cClient)
    {
        string strFrom = cClient.Client.RemoteEndPoint.ToString();
        try
        {
            NetworkStream cStream = cClient.GetStream();
            string strHead;
            while ((strHead = ReadChars(cStream, CConnect.C_PacketLenSize)) != null)
            {
                string strBody = ReadChars(cStream, CBaseConnect.CharToWord(strHead, 0));
                if (strBody == null)
                {
                    break;
                }
                StringBuilder sb = new StringBuilder("[GS] client sent");
                for (int i = 0; i < strBody.Length && i < CBaseConnect.C_DefaultPacketInfoStart; i++)
                {
                    sb.Append(' ').Append(CBaseConnect.CharToByte(strBody, i));
                }
                sb.Append(strBody.Length > CBaseConnect.C_DefaultPacketInfoStart ? " " : string.Empty);
                for (int i = CBaseConnect.C_DefaultPacketInfoStart; i < strBody.Length; i++)
                {
                    char ch = strBody[i];
                    sb.Append(ch >= ' ' && ch <= '~' && ch != '\\' ? ch.ToString() : "\\x" + ((int)ch).ToString("x2"));
                }
                Console.WriteLine(sb.ToString());
            }
        }
        catch (Exception)
        {
            // 連線已關閉 (或被新的連線取代)
        }
        cClient.Close();
        Console.WriteLine("[GS] disconnected " + strFrom);
    }

    /// <summary>讀滿 iCount 個位元組, 每個位元組一個字元 (與 CConnect 相同); 連線結束傳回 null</summary>
    static string ReadChars(NetworkStream cStream, int iCount)
    {
        byte[] aryBuf = new byte[iCount];
        int iGot = 0;
        while (iGot < iCount)
        {
            int iRead = cStream.Read(aryBuf, iGot, iCount - iGot);
            if (iRead <= 0)
            {
                return null;
            }
            iGot += iRead;
        }
        StringBuilder sb = new StringBuilder(iCount);
        foreach (byte by in aryBuf)
        {
            sb.Append(CBaseConnect.ByteToAChar(by));
        }
        return sb.ToString();
    }

    /// <summary>把輸入的一行 (&lt;main&gt; &lt;sub&gt; &lt;field&gt; ...) 編成封包送給客戶端</summary>
    static void SendTypedPacket(string strLine)
    {
        string strBody = string.Empty;
        List<string> listFields = SplitFields(strLine);
        if (listFields.Count < 2)
        {
            Console.WriteLine("[GS] not sent: a packet is <main> <sub> <field> ...");
            return;
        }
        for (int i = 0; i < listFields.Count; i++)
        {
            try
            {
                strBody += i < 2 ? CBaseConnect.ByteToChar(byte.Parse(listFields[i])) : EncodeField(listFields[i]);
            }
            catch (Exception ex)
            {
                Console.WriteLine("[GS] not sent: " + listFields[i] + ": " + ex.Message);
                return;
            }
        }

        string strPacket = CBaseConnect.WordToChar((ushort)strBody.Length) + strBody;
        byte[] aryPacket = new byte[strPacket.Length];
        for (int i = 0; i < strPacket.Length; i++)
        {
            aryPacket[i] = CBaseConnect.CharToByte(strPacket[i]);
        }
        lock (s_oLock)
        {
            if (s_cClient == null || !s_cClient.Connected)
            {
                Console.WriteLine("[GS] not sent: no client connected");
                return;
            }
            try
            {
                s_cClient.GetStream().Write(aryPacket, 0, aryPacket.Length);
                Console.WriteLine("[GS] sent " + strLine.Trim() + " (" + strBody.Length + " bytes)");
            }
            catch (Exception ex)
            {
                Console.WriteLine("[GS] not sent: " + ex.Message);
            }
        }
    }

    /// <summary>以空白分開欄位; 雙引號內的空白屬於欄位 (引號本身去掉)</summary>
    static List<string> SplitFields(string strLine)
    {
        List<string> listFields = new List<string>();
        StringBuilder sb = new StringBuilder();
        bool bQuoted = false;
        foreach (char ch in strLine + " ")
        {
            if (ch == '"')
            {
                bQuoted = !bQuoted;
            }
            else if (char.IsWhiteSpace(ch) && !bQuoted)
            {
                if (sb.Length > 0)
                {
                    listFields.Add(sb.ToString());
                }
                sb.Clear();
            }
            else
            {
                sb.Append(ch);
            }
        }
        return listFields;
    }

    /// <summary>一個欄位依客戶端讀取的方式編碼: b: byte, w: word, i: int, s: 長度 byte + 文字, x: 十六進位位元組</summary>
    static string EncodeField(string strField)
    {
        int iSep = strField.IndexOf(':');
        string strValue = iSep > 0 ? strField.Substring(iSep + 1) : string.Empty;
        switch (iSep > 0 ? strField.Substring(0, iSep) : strField)
        {
            case "b":
                return CBaseConnect.ByteToChar(byte.Parse(strValue));
            case "w":
                return CBaseConnect.WordToChar(ushort.Parse(strValue));
            case "i":
                // 負數或 0 ~ 4294967295 (同一組位元組)
                return strValue.StartsWith("-") ? CBaseConnect.IntToChar(int.Parse(strValue)) : CBaseConnect.DWordToChar(uint.Parse(strValue));
            case "s":
                foreach (char ch in strValue)
                {
                    if (ch > '~')
                    {
                        throw new FormatException("s: takes ASCII text, other bytes go as x: (" + strField + ")");
                    }
                }
                return CBaseConnect.ByteToChar(checked((byte)strValue.Length)) + strValue;
            case "x":
                string strBytes = string.Empty;
                for (int i = 0; i < strValue.Length; i += 2)
                {
                    strBytes += CBaseConnect.ByteToChar(Convert.ToByte(strValue.Substring(i, 2), 16));
                }
                return strBytes;
        }
        throw new FormatException("unknown field " + strField + " (b:, w:, i:, s:, x:)");
    }

    #endregion
}
