using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using UnityEngine;
using Xunit;

// The game's static state (the engine stand-in, WL, UIHandle) is one per process: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Boots the game as the start does: the start's scenes, the first scene, then frames of the engine stand-in.
/// </summary>
public static class GameHost
{
    // A new process of the game: the engine stand-in's scene and the game's static form records of the last boot go.
    static void ResetGame()
    {
        try { Game.Logic.UIHandle.OnGameFinalize(); }
        catch (Exception e) { Debug.LogException(e); }
        Engine.Reset();
    }

    public static CGame Boot()
    {
        ResetGame();
        Program.RegisterScenes();
        Engine.LoadFirstScene("0_Game");
        Step(3);
        return WL.GameManager;
    }

    /// <summary>
    /// Boots with the download address on the shipped content/ (what the download server serves; here a file URL, or
    /// strUrl) and runs the pre-game downloads as far as they go (to the login page). The downloaded DOWNLOADURLPATH.txt
    /// names the download server (127.0.0.1:8080): the address is put back on the content each frame.
    /// </summary>
    public static CGame BootFromContent(string strUrl = null)
    {
        ResetGame();
        Program.RegisterScenes();
        Engine.LoadFirstScene("0_Game");
        CGame cGame = WL.GameManager;
        Action fUseContent = () =>
        {
            cGame.DownloadManager.SetInUseUrlPath(true, strUrl ?? ContentUrl());
            cGame.DownloadManager.SetInUseUrlPath(false, strUrl ?? ContentUrl());
        };
        fUseContent();
        Step(1);    // the handler's Start clears IsComplete
        StepUntil(() => { fUseContent(); return UH_CBeforeGameStartDownloadsHandler.IsComplete || Game.Logic.UIHandle.WarningMsgForm.Visible; }, 2);
        return cGame;
    }

    /// <summary>
    /// Boots from the shipped content to the login page, makes the player as the login does, and enters scene wScene at
    /// (wX, wY) with the server's entry packet 63/6 [ID][scene][x][y]; returns when the map is in and shown.
    /// </summary>
    public static CGame EnterScene(ushort wScene, ushort wX, ushort wY)
    {
        CGame cGame = BootFromContent();
        Assert.True(UH_CBeforeGameStartDownloadsHandler.IsComplete);
        cGame.HumManage.LoginCallCreatePlayer();
        cGame.FConnect.RevPacket(Packet(63, 6, 4711, wScene, wX, wY));
        // in and shown: the map, and the main form that shows on arrival (its view is downloaded)
        StepUntil(() => cGame.InGame && Game.Logic.NowScene.CurrMap == cGame.MapManage && CMainForm.Instance != null && CMainForm.Instance.Visible, 3);
        Assert.Equal(("Map", wScene, true), (Application.loadedLevelName, cGame.MapManage.CurrentGround.uNewID, CMainForm.Instance.Visible));
        return cGame;
    }

    // Runs fAct with the error log (Console.Error) captured; returns the log.
    public static string ErrorLog(Action fAct)
    {
        TextWriter cOld = Console.Error;
        StringWriter cErr = new StringWriter();
        Console.SetError(cErr);
        try { fAct(); }
        finally { Console.SetError(cOld); }
        return cErr.ToString();
    }

    public static void AssertNoFault(string strLog)
    {
        Assert.DoesNotContain("[Exception]", strLog);
        Assert.DoesNotContain("[Error]", strLog);
    }

    // The project's content/ folder as a file URL.
    public static string ContentUrl()
    {
        return "file://" + ContentDir() + "/";
    }

    // A view that ships in content/PC/<strPath>.unity3d, as the engine stand-in reads it from the downloaded bundle.
    public static GameObject ShippedView(string strPath)
    {
        return (GameObject)Fetch(ContentUrl() + "PC/" + strPath + ".unity3d").assetBundle.mainAsset;
    }

    /// <summary>Points the game's connection at a listener on 127.0.0.1 that stands for the game server; returns the server's side.</summary>
    public static TcpClient ConnectToLocalServer()
    {
        TcpListener cListener = new TcpListener(IPAddress.Loopback, 0);
        cListener.Start();
        try
        {
            Assert.True(WL.GameManager.FConnect.DoConnect("127.0.0.1", ((IPEndPoint)cListener.LocalEndpoint).Port));
            TcpClient cServer = cListener.AcceptTcpClient();
            cServer.ReceiveTimeout = 3000;
            return cServer;
        }
        finally
        {
            cListener.Stop();
        }
    }

    /// <summary>The next framed packet ([2-byte length][main type][rest]) that the game sent, as a packet string.</summary>
    public static string ReadPacket(TcpClient cServer)
    {
        BinaryReader cReader = new BinaryReader(cServer.GetStream());
        StringBuilder sb = new StringBuilder();
        foreach (byte by in cReader.ReadBytes(cReader.ReadUInt16())) sb.Append((char)by);
        return sb.ToString();
    }

    /// <summary>The next packet that the game sent on this main type (the map's own requests before it skipped).</summary>
    public static string ReadPacket(TcpClient cServer, int iType)
    {
        string s;
        while ((s = ReadPacket(cServer))[0] != iType) { }
        return s;
    }

    /// <summary>The shipped content folder (content/ beside Game.sln), which the download server serves.</summary>
    public static string ContentDir()
    {
        DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory);
        while (!File.Exists(Path.Combine(d.FullName, "Game.sln"))) d = d.Parent;
        return Path.Combine(d.FullName, "content");
    }

    // A packet's fields as CBaseConnect codes them: byte, word, int, and a string after its length byte.
    public static string B(int i) { return Game.Connect.CBaseConnect.ByteToChar((byte)i); }
    public static string W(int i) { return Game.Connect.CBaseConnect.WordToChar((ushort)i); }
    public static string I(int i) { return Game.Connect.CBaseConnect.IntToChar(i); }
    public static string S(string str) { return B(str.Length) + str; }

    /// <summary>A packet as the game server sends it: main type, sub type, then the fields (byte, ushort, int or string) coded as CBaseConnect reads them.</summary>
    public static string Packet(byte byType, byte byKind, params object[] aryFields)
    {
        StringBuilder sb = new StringBuilder(B(byType) + B(byKind));
        foreach (object o in aryFields)
        {
            sb.Append(o is byte by ? B(by) : o is ushort w ? W(w) : o is int i ? I(i) : Encoding.Latin1.GetString(Encoding.Latin1.GetBytes((string)o)));
        }
        return sb.ToString();
    }

    public static void Step(int iFrames)
    {
        for (int i = 0; i < iFrames; i++)
        {
            Engine.Step(1f / 30);
        }
    }

    // Runs frames until the condition holds (downloads finish on other threads), at most about two seconds, then iThen more.
    public static void StepUntil(Func<bool> fDone, int iThen = 0)
    {
        for (int i = 0; i < 400 && !fDone(); i++)
        {
            System.Threading.Thread.Sleep(5);
            Step(1);
        }
        Step(iThen);
    }

    // Runs frames until the condition holds (at most 600) with the download address kept on content/: the downloaded
    // DOWNLOADURLPATH.txt names the download server (127.0.0.1:8080).
    public static void StepOnContent(Func<bool> fDone)
    {
        for (int i = 0; i < 600 && !fDone(); i++)
        {
            WL.GameManager.DownloadManager.SetInUseUrlPath(true, ContentUrl());
            WL.GameManager.DownloadManager.SetInUseUrlPath(false, ContentUrl());
            System.Threading.Thread.Sleep(2);
            Step(1);
        }
    }

    // A WWW of the path, waited for (at most about five seconds).
    public static WWW Fetch(string strPath)
    {
        WWW www = new WWW(strPath);
        for (int i = 0; i < 500 && !www.isDone; i++) System.Threading.Thread.Sleep(10);
        return www;
    }
}
